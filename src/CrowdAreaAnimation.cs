/*
 * Initializes each assigned crowd line on Start, then advances each one every LateUpdate with the
 * frame's delta time.
 */
using UnityEngine;

[System.Serializable]
public class CrowdAreaAnimation : MonoBehaviour {
	[SerializeField] public CrowdLineAnimation[] lines;

	void Start () {
		Init ();
	}
	public void Init()
	{
		foreach (var l in lines) {
			l.Init ();
		}
	}
	public void LateUpdate()
	{
		foreach (var l in lines) {
			l.OnLateUpdate (Time.deltaTime);
		}
	}
}
