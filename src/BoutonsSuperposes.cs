/*
 * Animates a button between two widths. It grows to four times its picture's width and shows its
 * label while the repository's sort kind matches this button's kind, or always when
 * labelAlwaysShown is set. Otherwise it returns to the picture width and hides the label. The
 * target is recomputed when the screen size changes and on the first frame. Each change resets the
 * label's TextScale counter so the text refits.
 */
using UnityEngine;

public class BoutonsSuperposes : MonoBehaviour {

	public Repository.kindSort thiskindsort;
	public Repository r;
	public BoutonsSuperposes prev;

	public bool labelAlwaysShown;

	public UILabel lbl;
	public UISprite pic;
	public UIStretch uis;
	bool exShown;
	bool fstUpdate = true;
	Vector3 localScaleTarget;
	int exsize;

	void Start () {
		uis = gameObject.GetComponentInChildren<UIButtonMessage>().gameObject.GetComponent<UIStretch>();
		uis.enabled=false;

	
		UISprite[] sprites = gameObject.GetComponentsInChildren<UISprite>();
		foreach(UISprite s in sprites)
		{
			if(s.name == "pic")
			{
				pic = s;
			}
		}
		lbl=gameObject.GetComponentInChildren<UILabel>();
	}

	int n;
	void Update () {
		n++;
		// Packs width and height into one key to detect resizes; for example, 800x600 gives
		// 6000800.
		var size = Screen.width + 10000*Screen.height;
		if(size!=exsize)
		{
			exsize=size;
			fstUpdate=true;
		}
		uis.enabled=false;


		bool shown = labelAlwaysShown || r.sortkind == thiskindsort;
		if((shown != exShown || fstUpdate ))
		{
			exShown = shown;
			lbl.enabled=shown;
			localScaleTarget = new Vector3(shown ? 4*pic.transform.localScale.x : pic.transform.localScale.x , pic.transform.localScale.y , 1);
			lbl.GetComponent<TextScale>().n=0;
		}
		float coef = 0.1f;
		if(n==1)
		{
			coef=1;
		}
		// Eases 10% of the way toward the target each frame, but the first frame jumps straight
		// there because coef is 1.
		uis.transform.localScale = uis.transform.localScale*(1-coef)+localScaleTarget*coef;
		// While the scale is more than one unit from its target, TextScale is reset each frame so
		// the text keeps refitting during the animation.
		if((uis.transform.localScale-localScaleTarget).magnitude > 1 )
		{
			lbl.GetComponent<TextScale>().n=0;
		}

		fstUpdate = false;
	}
}
