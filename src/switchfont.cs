/*
 * On wake, configures thisfont for the system language. For the first matching entry that has a
 * font, a reference font becomes the replacement and clears the dynamic font; otherwise its
 * TrueType font becomes the dynamic font. If nothing matches, defaultfont is used.
 */
using UnityEngine;
using System.Collections.Generic;

public class switchfont : MonoBehaviour {
	
	[System.Serializable]
	public class param
	{
		public Font fontttf;
		public UIFont reference;
		public SystemLanguage lng;
	}
	
	public Font defaultfont;
	
	public List<param> fonts;
	

	public UIFont thisfont;
	
	void Awake()
	{
		
		foreach(param p in fonts)
		{
			if(p.lng == Application.systemLanguage)
			{ 
				if(p.reference != null)
				{
					thisfont.dynamicFont=null;
					thisfont.replacement=p.reference;
					return;
					
				}else if(p.fontttf != null)
				{
					thisfont.replacement=null;
					thisfont.dynamicFontStyle= FontStyle.Normal;
					thisfont.dynamicFont=p.fontttf;
					return;				
				}
				
			}

		}
		thisfont.replacement=null;
		thisfont.dynamicFontStyle= FontStyle.Normal;
		thisfont.dynamicFont=defaultfont;

	
	}
}
