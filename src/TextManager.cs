using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The texts shown to the player, in the current language, read from Resources/Lang/<language>.txt:
/// one key and its text a line, tab-separated; "\n" in a text is a line break. A key with no
/// text is its own text.
/// </summary>
public static class TextManager {

	public class Texts {
		Dictionary<string, string> texts;

		public string this[string key] {
			get {
				if (texts == null)
					texts = load (GetLang ());
				string text;
				return texts.TryGetValue (key, out text) ? text : key;
			}
		}

		static Dictionary<string, string> load (string lang)
		{
			var res = new Dictionary<string, string> ();
			TextAsset asset = (TextAsset)Resources.Load ("Lang/" + lang, typeof(TextAsset));
			if (asset == null) {
				Debug.LogError ("No texts for " + lang);
				return res;
			}
			foreach (string line in asset.text.Split ('\n')) {
				int tab = line.IndexOf ('\t');
				if (tab > 0)
					res [line.Substring (0, tab)] = line.Substring (tab + 1).TrimEnd ('\r').Replace ("\\n", "\n");
			}
			return res;
		}
	}

	public static readonly Texts translate = new Texts ();

	/// <summary>
	/// The language of the texts: the phone's; only English is written.
	/// </summary>
	public static string GetLang ()
	{
		return Application.systemLanguage.ToString ();
	}
}
