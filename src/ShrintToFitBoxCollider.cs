using UnityEngine;

[ExecuteInEditMode]
public class ShrintToFitBoxCollider : MonoBehaviour {

	public BoxCollider bc;
	public UICamera camera;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
		// Opposite corners of the box in world space, from center minus and plus half its size.
		Vector3 minCorner = bc.transform.TransformPoint(bc.center - bc.size/2f);
		Vector3 maxCorner = bc.transform.TransformPoint(bc.center + bc.size/2f);
		
		// The max corner is the top one on screen, so the difference below comes out positive.
		Vector2 toppointinpix = camera.GetComponent<Camera>().WorldToScreenPoint(maxCorner);
		Vector2 bottompointinpix = camera.GetComponent<Camera>().WorldToScreenPoint(minCorner);
		
		// Pixel span times pixel adjustment gives the label's line width and height in UI units.
		GetComponent<UILabel>().lineWidth = (int)((toppointinpix-bottompointinpix).x *  UIRoot.GetPixelSizeAdjustment(gameObject) ) ;
		GetComponent<UILabel>().lineHeight = (int)((toppointinpix-bottompointinpix).y*  UIRoot.GetPixelSizeAdjustment(gameObject) ) ;
		

	}
}
