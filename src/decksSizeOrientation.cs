/*
 * Each frame sets the stretch to 90% of the width in landscape. In portrait it uses full width,
 * with height capped at 0.9 and at maxRatioHeight times the ratio of width to 90% of the height.
 */
using UnityEngine;

public class decksSizeOrientation : MonoBehaviour {
	UIStretch uis;
	public static float maxRatioHeight = 100;
	// Use this for initialization
	void Start () {
		uis = GetComponent<UIStretch>();
		maxRatioHeight=100;
	}
	
	// Update is called once per frame
	void Update () {
		
		float defaultsize = 0.9f;
		if(Screen.width > Screen.height)
		{
			uis.relativeSize = new Vector2(defaultsize,1);
		}else
		{
			float size = Screen.width/(Screen.height*0.9f)* maxRatioHeight;
			defaultsize=Mathf.Min(size,defaultsize);
			uis.relativeSize = new Vector2(1,defaultsize);
		}
	}
}
