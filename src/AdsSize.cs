/*
 * Every frame, shrinks the camera viewport so a banner strip stays uncovered at the top of the
 * screen, and publishes the covered fraction in ratioHeight.
 */
using UnityEngine;

public class AdsSize : MonoBehaviour 
{
	float Density;
	public UICamera clipCamera;
	public float ratioHeight;
	void Start()
	{
		Density =  AndroidPlugin.Core.ScreenDensity;
	}
	
	void Update () 
	{
		// On Android the strip is 90 density-scaled pixels on tablets and 52 otherwise, as a
		// fraction of height: 52 * 2 / 1920 ≈ 0.054. Both orientation branches give the same
		// values.
		float adsHeight = 0.1f;
		if (Application.platform == RuntimePlatform.Android)
		{
			int h = Screen.height;
			if (Screen.width > Screen.height)
			{
				if (Utils.isTablet)
				{
					adsHeight = 90 * Density / h;
				}
				else
				{
					adsHeight = 52 * Density / h;
				}
			}
			else
			{
				if (Utils.isTablet)
				{
					adsHeight = 90 * Density / h;
				}
				else
				{
					adsHeight = 52 * Density / h;
				}
			}
		}
		else
		{
			adsHeight = 0.1f;
		}
		// Adds a 10-pixel margin. Noads then overrides everything with a full viewport.
		adsHeight += 10 / (float)Screen.height;
		if (PlayerPrefs.GetInt("Noads") == 1) {adsHeight = 0;}
		// Viewport y starts at the bottom, so a height of 1 - adsHeight leaves the gap at the top.
		Rect r = new Rect(0,0,1,1-adsHeight);
		ratioHeight = 1-adsHeight;
		clipCamera.GetComponent<Camera>().rect = r;
		
	}
}
