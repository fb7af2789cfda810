/*
 * Each frame, also in the editor, sets the panel's clip rectangle from viewport fractions. The
 * left/top and right/bottom points are projected through the UI camera into world space, then into
 * this object's local space.
 */
using UnityEngine;

[ExecuteInEditMode]
public class clipPercent : MonoBehaviour {

	public float top;
	public float bottom;
	public float left;
	public float right;
	public UICamera cam;
	UIPanel pannel;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (cam==null)
		{
			cam= NGUITools.FindCameraForLayer(gameObject.layer).GetComponent<UICamera>();
		}
		if(pannel == null)
		{
			pannel = gameObject.GetComponent<UIPanel>();
		}
		Vector3 v1 = new Vector3(left,top,0);
		Vector3 v2 = new Vector3(right,bottom,0);
		v1 = cam.GetComponent<Camera>().ViewportToWorldPoint(v1);
		v2 = cam.GetComponent<Camera>().ViewportToWorldPoint(v2);
		v1 = gameObject.transform.InverseTransformPoint(v1);
		v2 = gameObject.transform.InverseTransformPoint(v2);

		// Clip range is centre then size. For example, local corners (-100, 50) and (100, -50)
		// give (0, 0, 200, 100). The height is positive when top maps above bottom.
		pannel.clipRange = new Vector4((v1.x+v2.x)/2,(v1.y+v2.y)/2,v2.x-v1.x,v1.y-v2.y);
	}
}
