using UnityEngine;

public class autodisableCollider : MonoBehaviour {
	BoxCollider b;
	// Use this for initialization
	void Start () {
		b = GetComponent<BoxCollider>();
	}
	
	// Update is called once per frame
	void Update () {
		// Switched off every frame, so enabling it elsewhere lasts at most until this runs.
		b.enabled=false;
	}
}
