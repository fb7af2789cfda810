/*
 * Ties an ad slot to this object's lifetime. Enabling it shows slot adsIndex through PluginScript
 * unless the Noads preference is 1, and disabling it hides that slot.
 */
using UnityEngine;

public class AdsShower : MonoBehaviour 
{
	public int adsIndex = 0;
	void Start()
	{

	}
	
	void Update () 
	{
		
	}

	void OnEnable()
	{
		if (PlayerPrefs.GetInt("Noads") == 1) 
		{
			return;
		}
		if (PluginScript.Instance != null)
		{
			PluginScript.Instance.showPub (adsIndex, 0,0);
			
		}
		print("Show Ads");
	}
	
	/// <summary>
	/// Hiding does not check Noads, so disabling calls hidePub whenever a plugin instance exists.
	/// </summary>
	void OnDisable()
	{

		if (PluginScript.Instance != null)
		{
			PluginScript.Instance.hidePub (adsIndex);
		}
		print("Hide Ads");
	}
}
