/*
 * Base component for one pile of cards in a Unity card game; subclasses supply the layout and rule
 * checks declared abstract here, and this class moves cards between piles. A drag runs startDrag,
 * then drag each frame, then dragndrop on the target pile, which tries dragndrop_strict and, on
 * success, calls save so the spawn object steps. Moving a card updates both the receiving list and
 * the card's deck field. Update realigns the pile whenever its local position changes.
 */
using UnityEngine;
using System.Collections.Generic;


public class CardState {
	///fields
	public bool show;
	public  int deckIndex;
	public int cardIndex;
	public int z;
}

public abstract class DeckScript : MonoBehaviour {
	//PUBLIC fields
	public List<CardScript> cards = new List<CardScript>(52);
	public string descr;
	public bool carte_par_carte = true;
	public GameObject schema;
	public SpawnScriptBase spawn;
	
	//STATIC fields
	public static int global_nalign = 0;

	//NONSTATIC fields
	public int nalign;
	
	protected UISprite sprite;
	
	protected const float initZ = 300;
	protected const float DZ = 0.01f ;
	//UNITY API
	public virtual void Start () {
		sprite = gameObject.GetComponentInChildren<UISprite>();
		sprite.depth =-2500;
	}
	
	//ABSTRACT

	public abstract void align();
	public abstract bool accept(CardScript c);
	public abstract bool canPop(CardScript c);
	public abstract bool autoMove(CardScript c);
	public abstract bool canStartDrag(CardScript c);

	//METHOD

	public void setSpawn(SpawnScriptBase s){
		spawn = s;
	}
	
	
	//UNITY API/////////
	

	protected Vector3 exlocpos;

	public virtual void Update(){
		if (transform.localPosition != exlocpos){
			// Z is forced to initZ + 10 before storing exlocpos, so the adjusted position is what
			// gets compared next frame and no realign repeats until the pile moves again.
			transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, initZ  + 10f);
			align();
			exlocpos = transform.localPosition;
		}
	}


	public void removeCard(CardScript c){
		cards.Remove(c);
	}
	
	public void addNewCard(CardScript c){
		// Adding a card to its own deck does nothing; otherwise it joins this list before leaving
		// its old deck's list.
		if (c != null && c.deck != this){
			c.playMove();
			cards.Add(c);
			if (c.deck != null)
				c.deck.removeCard(c);
			c.deck = this;
			c.superZ();
		}
	}

	public virtual void onTap(){
	}

	public void endDrag(){
		foreach (CardScript c in cards){
			c.superDrag = false;
		}
	}

	public bool dragndrop(CardScript c){
		if (dragndrop_strict(c, false))
		{
			save ();
			return true;
		}
		else{
			// Fallback: each other card of the source pile is tried in list order, and the first
			// one that moves wins, taking the cards after it along.
			for (int i=0 ; i < c.deck.cards.Count ; i++){
				CardScript next = c.deck.cards[i];
				if (c != next){
					if (dragndrop_strict(next, false)){
						save ();
						return true;
					}
				}
			}
			return false;
		}
	}
	/// <summary>
	/// Moves c and every card after it in the source list; returns false with nothing moved if the
	/// source forbids popping or dragging, the target is the source, or c is refused.
	/// </summary>
	public virtual bool dragndrop_strict(CardScript c, bool noalign){
		DeckScript from = c.deck;
		if (!from.canPop(c))
			return false;
		if (!from.canStartDrag(c))
			return false;
		if (from == this)
			return false;
		if (!accept(c))
			return false;
		var passe = false;
		var abort = false;	
		// Card-by-card mode checks each following card; on the first refusal, cards are taken back
		// off the end of this list until c itself is removed, undoing only this call's additions.
		if (carte_par_carte){
			for (int i =0 ; i< from.cards.Count; i++){
				CardScript next = from.cards[i];
				if (c == next)
					passe = true;
				if (passe){
					if (accept(next)){ 
						cards.Add(next);
						next.deck = this;
					}
					else{
						//echec d'une carte
						abort = true;
						for (int j =cards.Count - 1 ; j >=0; j--){
							CardScript last = cards[j]; //revert
							last.deck = from;
							cards.Remove(last);
							if (c == last)
								break;
						}				
						break;
					}
				}
			}
		}else{
			for (int i =0 ; i< from.cards.Count; i++){
				CardScript next = from.cards[i];
				if (c == next)
					passe = true;
				if (passe){
					cards.Add(next);
					next.deck = this;
				}
			}
		}
		
		if (!abort){
			c.playPose();
			//cards have been moved succes
			for (int i=0 ; i< cards.Count ; i++){
				CardScript next = cards[i];
				from.cards.Remove(next);
			}
			// noalign lets a caller move several stacks and lay the piles out once afterwards.
			if (!noalign){
				from.align() ;
				align();
			}
		}
		return !abort;
	}

	public void save(){
		spawn.step();
	}
	
	/// <summary>
	/// c and the cards after it are raised; the cards before it have superDrag cleared.
	/// </summary>
	public void startDrag(CardScript c){
		var passe = false;
		foreach (CardScript next in cards){
			if (c == next)
				passe = true;
			if (passe){
				next.superZ();
			}else{
				next.superDrag = false;
			}
		}
	}
	public void drag(CardScript c){
		CardScript.silent = true;
		CardScript.silent = false;

		var passe = false;
		foreach (CardScript next in cards){
			if (c == next)
				passe = true;
			if (passe){
				next.superDrag = true;
				// Each dragged card keeps its target-layout offset from c: if next's target y is
				// 30 below c's, it stays 30 below c's current y; its own z is kept.
				next.transform.localPosition = new Vector3(c.gameObject.transform.localPosition.x + next.target_position.x - c.target_position.x, 
				                                                                    c.gameObject.transform.localPosition.y + next.target_position.y - c.target_position.y, 
				                                                                    next.gameObject.transform.localPosition.z);
			}else{
				next.superDrag = false;
			}
		}
	}

	/// <summary>
	/// The returned card's deck field still points at this deck.
	/// </summary>
	public CardScript pop(){
		if(cards.Count == 0)
			return null;
		CardScript c = cards[cards.Count -1];
		cards.Remove(c);
		return c;
	}

	public CardScript firstCard{
		get{
			if(cards.Count == 0)
				return null;
			return cards[0];
		}
	}

	public CardScript lastCard{
		get{
			if(cards.Count == 0)
				return null;
			return cards[cards.Count - 1];
		}
	}

	public int size{
		get{
			return cards.Count;
		}
	}

	public bool isEmpty{
		get{
			return cards.Count == 0;
		}
	}
	
	/// <summary>
	/// Lists are swapped whole, so every card's deck field is then repointed to its new owner.
	/// </summary>
	public void switchWith(DeckScript d){
		List<CardScript> lst = cards;
		cards = d.cards;
		d.cards = lst;
		foreach (CardScript c in cards){
			c.deck = this;
		}
		foreach (CardScript c in d.cards){
			c.deck = d;
		}
	}
	
	public void shuffle(){
		int nCard = cards.Count;
		// k may be i itself (the upper bound is exclusive), so every order of the cards can come out.
		for (int i = 0; i < nCard -1 ; i++) { 
			int k = Random.Range(i, nCard);
			//swap i and k
			CardScript tmp = cards[i];
			cards[i] = cards[k];
			cards[k] = tmp;
		}
	}

	public void OnClick(){
		onTap();
	}

	public void alignBottom(DeckScript d){
		// Viewport (0,0) is the bottom-left screen corner; only its world y is used, then the pile
		// is nudged up one local unit.
		Vector2 bottomLeft = Camera.main.ViewportToWorldPoint(Vector3.zero);
		d.transform.position = new Vector3(d.transform.position.x, bottomLeft.y, d.transform.position.z);
		d.transform.localPosition = new Vector3(d.transform.localPosition.x, d.transform.localPosition.y + 1, d.transform.localPosition.z);
		d.align ();
	}

	/// <summary>
	/// Subclasses override this to report when the pile is finished.
	/// </summary>
	public virtual bool isEnded(){
		return true;
	}
}
