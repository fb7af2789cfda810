// Stands in for NGUI's UIAtlas and UIFont: named art without images.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour {
	public class Sprite {
		public string name;
	}

	public List<Sprite> spriteList = new List<Sprite>();

	public Sprite GetSprite(string name) {
		return spriteList.Find(s => s.name == name);
	}
}

public class UIFont : MonoBehaviour {
	public UIFont replacement;
	public Font dynamicFont;
	public FontStyle dynamicFontStyle;
}
