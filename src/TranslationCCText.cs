/*
 * At start, replaces the label's text with its entry in TextManager.translate. It can optionally
 * uppercase the whole text or only its first character.
 */
using UnityEngine;

public class TranslationCCText : MonoBehaviour {
	public bool uppercase;
	public bool capitalize;
	public bool translateMe = true;
	// Use this for initialization
	void Start () {
		UILabel label = GetComponent<UILabel>();
	
		if(label!=null && translateMe)
		{
		string text = label.text;
		var translate = TextManager.translate;
		
		text = translate[text];
		
		if(uppercase)
		{
			text = text.ToUpper();
		}
		// The length check stops Substring from failing on an empty translation.
		if(capitalize && text.Length>=1)
		{
			text = text.ToUpper().Substring(0,1) + text.Substring(1);
		}
		
		label.text = text;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
