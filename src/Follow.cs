using UnityEngine;

public class Follow : MonoBehaviour {
	[SerializeField]
	private Transform target;

	private Vector3 offset;

	// Use this for initialization
	void Start () {
		Init();
	}


	/// <summary>
	/// Public so the offset can be taken again after the target or this object is moved.
	/// </summary>
	public void Init() {
		offset = transform.position - target.position;
	}

	// Update is called once per frame
	void Update () {
		transform.position = target.position + offset;
	}
}
