/*
 * A card-back choice button. Clicking it applies its sprite and background color to card backs
 * globally and to cards already spawned, then saves the choice in PlayerPrefs. Each frame it
 * enlarges itself and places a halo over itself while its sprite is the current one.
 */
using UnityEngine;

public class DeckStyleScript : MonoBehaviour
{
	public GameObject textureHallo;

	public UISprite bg;

	public UISprite fg;

	public SpawnScriptBase spawn;

	private bool sound;

	private void Start()
	{
		GameObject root = GameObject.Find("root");
		if (root != null)
		{
			this.spawn = root.GetComponent<SpawnScriptBase>();
		}
		// Selects itself at startup when its sprite is the saved back, or when nothing is saved
		// and it holds the default sprite; sound is still false here, so that selection plays no
		// click.
		if (PlayerPrefs.GetString("cardsBack") == this.fg.spriteName || (PlayerPrefs.GetString("cardsBack") == string.Empty && this.fg.spriteName == "carte_dos_01"))
		{
			this.onClick();
		}
		this.sound = true;
	}

	public void onClick()
	{
		if (this.sound)
		{
			SoundManager.instance.clickButton();
		}
		// When no object named root was found, spawn is null and only the global and static backs
		// are updated.
		CardScript.setGlobalBack(this.fg.spriteName, this.bg.color);
		if (this.spawn != null)
		{
			CardScript[] cards = this.spawn.cards.ToArray();
			foreach (CardScript card in cards)
			{
				card.setBack(this.fg.spriteName, this.bg.color);
			}
		}
		CardScript.setBacks(this.fg.spriteName, this.bg.color);
		PlayerPrefs.SetString("cardsBack", this.fg.spriteName);
		PlayerPrefs.Save();
	}

	public void Update()
	{
		bool selected = CardScript.decoName == this.fg.spriteName;
		Vector3 size = new Vector3(80f, 112f);
		// A selected button grows by 1.2, from 80x112 to 96x134.4.
		size = ((!selected) ? size : (size * 1.2f));
		if (selected && this.textureHallo != null)
		{
			this.textureHallo.transform.localScale = 240.00002f * Vector3.one;
			this.textureHallo.transform.position = this.fg.transform.position;
			this.textureHallo.transform.localPosition += new Vector3(this.fg.pivotOffset.x, this.fg.pivotOffset.y) - new Vector3(2f, 4f, 0f);
		}
		this.bg.transform.localScale = size;
		this.fg.transform.localScale = size;
	}
}
