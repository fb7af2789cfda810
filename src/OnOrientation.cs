/*
 * Each frame, also in the editor, activates all children when the screen orientation matches the
 * chosen one and deactivates them otherwise; a square screen counts as portrait.
 */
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
		C current =  (Screen.width>Screen.height)?C.Landscape:C.Portrait;

		var count = transform.childCount;

		var children = new List<GameObject>();
		
		for (int i = 0; i < count; i++)
		{
			children.Add(transform.GetChild(i).gameObject);
		}

		foreach(GameObject g in children)
		{
			g.SetActive(current==orientation);
		}
	}
}
