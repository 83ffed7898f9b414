using UnityEngine;

/// <summary>
/// Shows the court surface of the match's court type on a stadium.
/// </summary>
public class ChangeCourtColour : MonoBehaviour
{
	/// <summary>
	/// One surface object per CourtType value, by index; empty entries are skipped.
	/// </summary>
	[SerializeField] private GameObject[] courtMeshes = new GameObject[0];

	public void SetCourtMesh(CourtType p_type)
	{
		for (int i = 0; i < courtMeshes.Length; i++)
		{
			if (courtMeshes[i] != null)
				courtMeshes[i].SetActive(i == (int)p_type);
		}
	}
}
