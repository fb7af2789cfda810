using UnityEngine;

public class autodisableCollider : MonoBehaviour {
	BoxCollider boxCollider;
	// Use this for initialization
	void Start () {
		boxCollider = GetComponent<BoxCollider>();
	}
	
	// Update is called once per frame
	void Update () {
		// Switched off every frame, so enabling it elsewhere lasts at most until this runs.
		boxCollider.enabled=false;
	}
}
