/*
 * Each frame, also in the editor, copies another box collider's centre and size into this one by
 * mapping them through both transforms. It then scales the height by bottomScale while keeping the
 * top edge fixed.
 */
using UnityEngine;

[ExecuteInEditMode]
public class collidLike : MonoBehaviour {

	BoxCollider thisCollider;
	public BoxCollider otherCollider;
	public float bottomScale=1;
	
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () { 
		
		
		if(thisCollider==null)
		{
			thisCollider=gameObject.GetComponent<BoxCollider>();
		}
		
		
		thisCollider.center =  transform.InverseTransformPoint(otherCollider.gameObject.transform.TransformPoint(otherCollider.center));
		thisCollider.size =  transform.InverseTransformPoint( otherCollider.gameObject.transform.TransformPoint(otherCollider.size)) - transform.InverseTransformPoint( otherCollider.gameObject.transform.position );
		
		
		float y = thisCollider.size.y*bottomScale;
		// For example, size.y 100 with bottomScale 0.8 gives a height of 80 and moves the centre
		// up by 10. The top stays at +50 and the bottom rises from -50 to -30.
		float decay = (thisCollider.size.y-y)/2;
		
		thisCollider.center = new Vector3(thisCollider.center.x, thisCollider.center.y+decay, thisCollider.center.z);
		thisCollider.size = new Vector3(thisCollider.size.x,y,1);
		
	}			
}
