/*
 * Each frame copies this object's world position and local scale onto g.
 */
using UnityEngine;

public class enfantemoi : MonoBehaviour {
	public GameObject g;
	void Update () {
		g.transform.position=transform.position;
		g.transform.localScale=transform.localScale;
	}
}
