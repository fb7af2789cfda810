/*
 * Each frame, sizes the box collider to span the local positions of the top-left and bottom-right
 * markers, with depth 1.
 */
using UnityEngine;

public class collidFromTo : MonoBehaviour {
	public GameObject topleft;
	public GameObject bottomright;
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		BoxCollider bc= GetComponent<BoxCollider>();
		bc.size =new Vector3(bottomright.transform.localPosition.x - topleft.transform.localPosition.x,topleft.transform.localPosition.y - bottomright.transform.localPosition.y ,1);
		
		// The centre is the markers' midpoint relative to this object's own local position; z is
		// then forced to 1.
		bc.center = (topleft.transform.localPosition+bottomright.transform.localPosition)/2 - transform.localPosition;
		bc.center = new Vector3(bc.center.x,bc.center.y,1);
	}
}
