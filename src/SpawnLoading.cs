/*
 * Runs the loading screen. It ensures an audio preference exists, applies the saved background,
 * and deals seven face-down cards into deck1. A coroutine then moves one card to deck2 every half
 * second, refills deck1 when it empties, and starts the asynchronous load of sceneToLoad.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpawnLoading : SpawnScriptBase {

	public override string getName()
	{
		return "loading";
	}
	public DeckScript deck1, deck2;
	int index;

	public static string sceneToLoad = "home";
	public GameObject maCarte;
	void Start () 
	{
		// On first launch, saves audio as on.
		if (!PlayerPrefs.HasKey("audio"))
		{
			PlayerPrefs.SetInt("audio",1);
			PlayerPrefs.Save();
		}
		bool sound = PlayerPrefs.GetInt("audio") == 1;
		
		if (!sound)
		{
			AudioListener.volume = 0;
		}
		
		// Calls each picker's public Start directly so the saved background shows during loading.
		GameObject[] bgPickers = GameObject.FindGameObjectsWithTag("bgPicker");
		foreach(GameObject go in bgPickers)
		{
			SpritePickerScript sp = go.GetComponent<SpritePickerScript>();
			sp.Start();
		}
		
		// Creates cards with values 12 down to 6, all with color 0.
		for (int i=0; i<7; i++)
		{
			addCard(12-i, 0);
		}
		foreach (CardScript card in cards)
		{
			deck1.addNewCard(card);
			card.show = false;
			card.RotateTime = 0.7f;
		}
		deck1.align();
		StartCoroutine(anim());
	}
	
	/// <summary>
	/// i is 1 on the first pass, so the load begins on the second pass, after the first half-second
	/// wait. The loop runs until the scene changes.
	/// </summary>
	IEnumerator anim()
	{
		int i=0;
		while (true)
		{
			i++;
			if (i==2) 
			{
				Application.LoadLevelAsync (sceneToLoad);
			}
			yield return new WaitForSeconds(0.5f);
			if (deck1.cards.Count != 0)
			{
				// Moves the last card in deck1 to deck2 face up.
				CardScript card = deck1.cards[deck1.cards.Count-1];
				deck1.removeCard(card);
				deck2.addNewCard(card);
				card.show = true;
			}
			else
			{
				// Once deck1 is empty, every card returns to deck1 face down. Each card's deck
				// link is cleared first, and deck2 gets a fresh list.
				foreach (CardScript card in deck2.cards)
				{
					card.deck = null;
					deck1.addNewCard(card);
					card.show = false;
				}
				deck2.cards = new List<CardScript>();
			}
			deck1.align();
			deck2.align();
		}
	}

	/// <summary>
	/// Parents the card two levels above deck1 and shows its back. Its target is set to its current
	/// world position and its index to its place in cards.
	/// </summary>
	void addCard(int v, int co)
	{
		GameObject go = Instantiate(maCarte) as GameObject;
		go.name = "card (" + v + " de " + co + ")";
		go.transform.parent = deck1.transform.parent.parent.transform;
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = Vector3.one;
		CardScript card = go.GetComponent<CardScript>();
		card.v = v;
		card.color = co;
		card.setBack();
		card.target_position = go.transform.position;
		card.index = cards.Count;
		cards.Add(card);
	}

	public override void OnClickBackButton()
	{
		
	}
	
}
