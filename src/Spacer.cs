/*
 * Spreads widgets along one axis with equal gaps, measured from fromPos, recomputing every frame
 * even in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Spacer : MonoBehaviour 
{
	public enum Mode {Vertical, Horizontal};
	public Mode mode;
	public UIWidget[] gameObjects;
	public UIRoot UIRoot;
	public GameObject fromPos;
	public bool refCenter;
	void Start()
	{
		Update();
	}
	void distribute (float screenwidth, System.Func<UIWidget, float> getWidth, System.Action<UIWidget, float> setX)
	{
		if (UIRoot == null)
		{
			UIRoot = NGUITools.GetRoot(gameObject).GetComponent<UIRoot>();
		}
		float sumWidth = 0;
		int cpt = 0;
		
		foreach (UIWidget w in gameObjects)
		{
			// Null or destroyed entries are skipped in both passes, so they take no space.
			if (!w) {continue;}
			sumWidth += getWidth(w);cpt ++;
		}
		// Converts screen pixels into UIRoot units.
		screenwidth *= UIRoot.pixelSizeAdjustment;
		// Splits the free space into cpt + 1 equal gaps, including both ends. A 1000-wide screen
		// with three 200-wide widgets gives gap = 100 and centres at 200, 500 and 800. With
		// refCenter these become -300, 0 and 300.
		float gap = (screenwidth - sumWidth) / (1+ cpt);
		float curx = gap;
		
		foreach (UIWidget w in gameObjects)
		{
			if (!w) {continue;}
			float width = getWidth(w);
			setX (w, curx + width/2 - (refCenter ? screenwidth/2 : 0));
			curx += width + gap;
		}
	}
	
	Vector3 fixZ (Vector3 v) {return new Vector3(v.x, v.y, 0);}
	void Update () 
	{
		
		if (mode == Mode.Horizontal)
		{
			// Widths include the parent's scale. Positions are set in parent space relative to
			// fromPos, divided by the parent's scale, with z flattened.
			distribute(Screen.width, s=>s.transform.localScale.x * s.transform.parent.localScale.x, (s, x)=> {s.transform.localPosition = fixZ(s.transform.parent.InverseTransformPoint(fromPos.transform.position)) + new Vector3 (x/ s.transform.parent.localScale.x, 0,0);});
		}
		else if (mode == Mode.Vertical)
		{
			// The vertical mode places widgets downward, hence the negative y.
			distribute(Screen.height, s=>s.transform.localScale.y * s.transform.parent.localScale.y, (s, y)=> {s.transform.localPosition = fixZ(s.transform.parent.InverseTransformPoint(fromPos.transform.position)) + new Vector3 (0, -y/ s.transform.parent.localScale.y,0);});
		}
	}
}
