/*
 * Represents one background choice. Start applies its texture to the GlobalBackground UITexture
 * when the saved background matches spriteName, or, when nothing is saved, when spriteName is
 * "Bg_2". onClick applies it and stores it. The hover frame is anchored to the first child sprite
 * to mark the selection.
 */
using UnityEngine;

public class SpritePickerScript : MonoBehaviour 
{
	public Texture my_texture;
	UITexture bg_texture;
	public string spriteName;
	public UISlicedSprite hover;
	
	public void Start()
	{
		// Requires a scene object named GlobalBackground with a UITexture.
		bg_texture = GameObject.Find("GlobalBackground").GetComponent<UITexture>();
		if (PlayerPrefs.HasKey("background"))
		{
			if (PlayerPrefs.GetString("background") == spriteName)
			{
				if (hover != null)
				{
					hover.GetComponent<UIAnchor>().widgetContainer = transform.GetChild(0).GetComponent<UISprite>();
				}
				bg_texture.mainTexture = my_texture;
			}
		}
		else if (spriteName == "Bg_2")
		{
			if (hover != null)
			{
				hover.GetComponent<UIAnchor>().widgetContainer = transform.GetChild(0).GetComponent<UISprite>();
			}
			bg_texture.mainTexture = my_texture;
		}
	}
	
	public void onClick()
	{
		SoundManager.instance.clickButton();
		bg_texture.mainTexture = my_texture;
		// Writes the key without calling PlayerPrefs.Save.
		PlayerPrefs.SetString("background", spriteName);
		if (hover != null)
			hover.GetComponent<UIAnchor>().widgetContainer = transform.GetChild(0).GetComponent<UISprite>();
	}
}
