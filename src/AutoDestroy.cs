using UnityEngine;

public class AutoDestroy : MonoBehaviour {


	// Use this for initialization
	void Awake () {
		// Deactivated first so the object takes no further part in the frame before Destroy
		// removes it.
		gameObject.SetActive(false);
		Destroy(gameObject);
	}
	
}
