/*
 * On its first Update only, sets the reference font's replacement to the font chosen for the
 * device's system language. Any language not listed falls back to elseFont.
 */
using UnityEngine;

public class RefFontSelect : MonoBehaviour {

	public UIFont f;
	public UIFont fontChinese;
	public UIFont fontKO;
	public UIFont fontJA;
	public UIFont fontTH;
	public UIFont fontRU;
	public UIFont fontEL;

	public UIFont elseFont;


	int n;
	void Update () {
		// Once n is nonzero every later frame returns at once, so a language change while running
		// is not picked up.
		if(n!=0)
			return;
		n++;
		
		switch(Application.systemLanguage)
		{
		case SystemLanguage.Chinese : f.replacement =fontChinese; break;
		case SystemLanguage.Japanese : f.replacement = fontJA; break;
		case SystemLanguage.Korean : f.replacement = fontKO; break;
		case SystemLanguage.Thai : f.replacement = fontTH; break;
		case SystemLanguage.Russian : f.replacement = fontRU; break;
		case SystemLanguage.Greek : f.replacement = fontEL; break;

		default : f.replacement = elseFont; break;
		}
	}
}
