/*
 * Serializable data holders carry ad placements, in-app products, achievements and leaderboards,
 * with separate iOS and Android IDs. Enums give ad size, screen position and purchase state. A
 * component shrinks its transform at start by a percentage paired with the current language.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Ionic.Zlib;


// ad networks
[System.Serializable]
public class Pub {
	
	public string identifier;
	public bool isiPad;
	public AdType type;
	public AdPos posX;
	public AdPos posY;
}

[System.Serializable]
public class PubAndroid {
	
	public string identifier;
	public AdType type;
	public AdPos posX;
	public AdPos posY;
}

[System.Serializable]
public class InApp {
	
	public string identifier;
	public string price;
}

[System.Serializable]
public class Achievement {
	
	public string idIOS;
	public string idAndroid;
}

[System.Serializable]
public class Leaderboard {
	
	public string idIOS;
	public string idAndroid;
}

public enum AdType {
	
	BANNER = 1,
	SQUARE,
	LEADERBOARD,
	LARGEBANNER,
	SMARTBANNER
}

/// <summary>
/// Values are distinct powers of two, so positions can be OR-combined, e.g. LEFT | TOP gives 3.
/// </summary>
public enum AdPos {
	
	LEFT = 1,
	TOP = 2,
	RIGHT = 4,
	BOTTOM = 8,
	CENTER_VERTICAL = 16,
	CENTER_HORIZONTAL = 32,
	CENTER = 64
};

public enum InAppType {
	InAppNoPayment = 0,
	InAppNoWantToBuy,
	InAppWantToBuy,
	InAppFailed,
	InAppRestored,
	InAppRestoredFailed,
	InAppBuyed
	
};


public class ResizeFontTranslation : MonoBehaviour {

	/// <summary>
	/// Parallel to v: the language at index i uses the percentage at the same index in v.
	/// </summary>
	public List<string> lng;
	public List<int> v;

	void Start () {
		
		IEnumerator<string> eL = lng.GetEnumerator();
		IEnumerator<int> eV = v.GetEnumerator();
		
		while (eL.MoveNext()) {
			
			// Advanced on every pass so eV stays on the same index as eL.
			eV.MoveNext();
			
			if (TextManager.GetLang() == eL.Current) {
				
				int iV = eV.Current;
				
				// Only values under 100 shrink the object. For example, 80 multiplies x and y by
				// 0.8 and leaves z unchanged. Every matching language entry applies its factor
				// again.
				if (iV < 100f) {
					transform.localScale = new Vector3(transform.localScale.x * (iV / 100f), transform.localScale.y * (iV / 100f), transform.localScale.z);
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
