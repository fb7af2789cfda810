/*
 * Each frame, clips the panel to the vertical span between the top and bottom markers and to the
 * screen width minus a right margin. Screen pixels are converted to UI units with the root's
 * pixel-size adjustment. Dragging stays off until 15 frames have passed. After that this component
 * disables itself and re-enables the draggable panel.
 */
using UnityEngine;

public class DragFromTo : MonoBehaviour {
	
	public Camera c;
	public UIPanel p;
	public float marginRightPercent;
	public float marginRightInt;
	
	public GameObject top;
	public GameObject bottom;
	
	// Use this for initialization
	
	void Start () {
		if (p == null)
		{
			p = GetComponent<UIPanel>();
		}
		p.GetComponent<UIDraggablePanel>().enabled=false;
	}

	int n;
	// Update is called once per frame
	void Update () {
		n++;
		if (c==null)
		{
			c = NGUITools.FindCameraForLayer(gameObject.layer);
		}
		
		if (p == null)
		{
			p = GetComponent<UIPanel>();
		}
		
		float topposition = c.WorldToScreenPoint(top.transform.position).y;
		float bottomposition = c.WorldToScreenPoint(bottom.transform.position).y;
		float pixelsize = UIRoot.GetPixelSizeAdjustment(gameObject);
		
		float clipWidth = pixelsize*Screen.width*(1-marginRightPercent)-marginRightInt;
		
		// Clip range is centre x, centre y, width, height. The x centre is offset so the clip
		// starts at the screen's left edge, and the y centre is the markers' midpoint measured
		// from screen centre.
		var clipr =  new Vector4(clipWidth/2f - pixelsize*Screen.width/2f, pixelsize*(topposition+bottomposition- Screen.height ) / 2f, clipWidth, pixelsize*(topposition-bottomposition));
		
		p.clipRange = clipr;
		
		p.alpha=0;
		p.alpha=1;
		if(n>15)
		{
			enabled=false;
			p.GetComponent<UIDraggablePanel>().enabled=true;
		}
	}
	
}
