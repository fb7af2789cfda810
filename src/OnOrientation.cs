using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class OnOrientation : MonoBehaviour {

	public enum C {
		Landscape,
		Portrait
	}

	public C orientation;
	void Update () {
		// A square screen counts as portrait.
		C nor =  (Screen.width>Screen.height)?C.Landscape:C.Portrait;

		var count = transform.childCount;

		// Children are listed first, then toggled, so they all share one active state matching
		// orientation.
		var la = new List<GameObject>();
		
		for (int i = 0; i < count; i++)
		{
			la.Add(transform.GetChild(i).gameObject);
		}

		foreach(GameObject g in la)
		{
			g.SetActive(nor==orientation);
		}
	}
}
