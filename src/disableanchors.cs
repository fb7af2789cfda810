/*
 * Keeps the listed anchors enabled for 25 frames after being enabled or after a screen resize,
 * then disables them; null entries are skipped.
 */
using UnityEngine;
using System.Collections.Generic;

public class disableanchors : MonoBehaviour {

	void OnEnable()
	{
		n=0;
		foreach(UIAnchor anchor in anchors)
		{
			if(anchor)
				anchor.enabled=true;
		}
	}
	
	int n;
	public List<UIAnchor> anchors;
	int exsize;
	void Update () {
		
		var size = Screen.width*10000 + Screen.height;
		if(size!=exsize)
		{
			exsize=size;
			n=0;
			foreach(UIAnchor anchor in anchors)
			{
				if(anchor)
					anchor.enabled=true;
			}
		}
				
		// n keeps counting past 25, so the anchors are disabled only once per cycle.
		n=n+1;
		
		if(n==25)
		{
			Debug.Log("disable anchors");
			foreach(UIAnchor anchor in anchors)
			{
				if(anchor)
					anchor.enabled=false;
			}
		}
	}
}
