// Stand-in for the Google Play OBB Downloader: this is never an Android device, so there is no external
// storage, no expansion file and nothing to fetch.
using UnityEngine;

public static class GooglePlayDownloader
{
	public static bool RunningOnAndroid() { return false; }

	/// <summary>Null: external storage is not available.</summary>
	public static string GetExpansionFilePath() { return null; }

	public static string GetMainOBBPath(string expansionFilePath) { return null; }

	public static string GetPatchOBBPath(string expansionFilePath) { return null; }

	public static void FetchOBB()
	{
		Debug.Log("GooglePlayDownloader: no OBB download off Android");
	}
}
