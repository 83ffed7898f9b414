/*
 * Waits two seconds, then loads HomeScreen asynchronously.
 */
using UnityEngine;
using System.Collections;

public class SplashScreen : MonoBehaviour {
	
	// Use this for initialization
	IEnumerator Start () {
		yield return new WaitForSeconds(2.0f);
		Application.LoadLevelAsync("HomeScreen");
	}
}
