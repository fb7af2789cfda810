/*
 * On wake, destroys every listed object when AndroidPlugin.Core.IsAmazon returns true.
 */
using UnityEngine;
using System.Collections.Generic;

public class noamazone : MonoBehaviour {
	
	public bool debug=false;
	
	public List<GameObject> toremove;
	void Awake() {			
	
		bool isAm = AndroidPlugin.Core.IsAmazon();
		if(isAm)
		{
			foreach(GameObject g in toremove)
			{
				Destroy(g);
			}
			
		}
	
	}
}
