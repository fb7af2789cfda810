/*
 * Fades the panel in over timeAnim seconds each time it is enabled or the screen width changes.
 * Alpha stays 0 for the first quarter, then rises linearly to 1. Disabling sets alpha back to 0.
 */
using UnityEngine;

[RequireComponent (typeof (UIPanel))] 
public class pannelHack : MonoBehaviour {

	public UIPanel uipanel;
	
	float ts;
	// Use this for initialization
	void Start () {
		uipanel = GetComponent<UIPanel>();
	}
	
	void OnDisable()
	{
		if(uipanel)
		{
			uipanel.alpha=0;
		}
	}
	
	void OnEnable()
	{
		ts = Time.time;
		timeAnim = 0.5f;
	}
	int lastSize;
	public float timeAnim = 0.5f;
	// Update is called once per frame
	void Update () {
		int size = Screen.width;
		if(size!=lastSize)
		{
			lastSize=size;
			uipanel.alpha=0;
			ts = Time.time;
		}
		
		
		// With timeAnim 0.5, alpha is 0 until 0.125 s and reaches 1 at 0.5 s.
		float progress = (Time.time - ts )/timeAnim;
		progress-=0.25f;
		progress/=0.75f;
		uipanel.alpha = progress<0?0:progress>1?1:progress;
	}
}
