/*
 * Exposes card and deck operations to the Forth interpreter under the namespace Card.
 * ResolveFunction turns a word's name into an index of the F enum, or -1 for a name it does not
 * know. ApplyFunction later runs that index against the interpreter's stack vm.s, popping
 * arguments and pushing any result. The value a script pushed last is popped first, so in each
 * stack effect below the rightmost argument is on top.
 */
using System;
using UnityEngine;

public class ForthCardsPlugin : ForthPlugin {

	
	
	public ForthCardsPlugin() {
	}
	
	public override string GetNamespace() {
		return "Card";
	}
	
	/// <summary>
	/// ResolveFunction and ApplyFunction both go through these members, so a new word needs a
	/// member here, a name test there and a case in the switch.
	/// </summary>
	enum F {
		CardToDeck=0, LastCard, DeckAlign, FirstCard,
		CardIsBlack, CardValue, CardColor,
		IsEmpty,
		GetCard,
		SetShow, SetGris,
		GetShow, GetGris, SetNDecks, SetMaxRationHeight
	}
	
	public override int ResolveFunction(string s) {
		if (s == "SetNDecks") return (int)F.SetNDecks;
		if (s == "CardToDeck") return (int)F.CardToDeck;
		if (s == "LastCard") return (int)F.LastCard;
		if (s == "DeckAlign") return (int)F.DeckAlign;
		if (s == "FirstCard") return (int)F.FirstCard;
		if (s == "CardIsBlack") return (int)F.CardIsBlack;
		if (s == "CardValue") return (int)F.CardValue;
		if (s == "CardColor") return (int)F.CardColor;
		if (s == "IsEmpty") return (int)F.IsEmpty;
		if (s == "GetCard") return (int)F.GetCard;
		if (s == "SetShow") return (int)F.SetShow;
		if (s == "SetGris") return (int)F.SetGris;
		if (s == "GetShow") return (int)F.GetShow;
		if (s == "GetGris") return (int)F.GetGris;
		
		if (s == "SetMaxRationHeight") return (int)F.SetMaxRationHeight;
		return -1;
	}
	
	public override void ApplyFunction(int function, Forth vm) {
		switch((F)function) {
			case F.CardToDeck : {
				// Stack effect ( card deck -- ): the deck is on top, so it comes off first. The
				// type test only writes a log line; the casts and the insert below run either way.
				UnityEngine.Object deck = vm.s.PopGameObject();
				UnityEngine.Object card = vm.s.PopGameObject();
				if (!(deck is DeckScript) || !(card is CardScript)) {
					Debug.Log("deck=" + deck + "card=" + card);
				}
				var pile = (DeckScript)deck;
				pile.addNewCard((CardScript)card);
				break;
			}
			
			
			case F.LastCard : {
				UnityEngine.Object deck = vm.s.PopGameObject();
				var pile = (DeckScript)deck;
				// PushObject picks the typed array from the runtime type of lastCard; a null lands
				// on the plain object array, not the game-object one.
				vm.s.PushObject(pile.lastCard);
				break;
			}
			
			
			case F.DeckAlign : {
				UnityEngine.Object deck = vm.s.PopGameObject();
				var pile = (DeckScript)deck;
				pile.align();
				break;
				}
			
			
			case F.FirstCard : {
				UnityEngine.Object deck = vm.s.PopGameObject();
				var pile = (DeckScript)deck;
				vm.s.PushObject(pile.firstCard);
				break;
				}
			
			case F.CardIsBlack : {
				UnityEngine.Object c = vm.s.PopGameObject();
				var card = (CardScript)c;
				vm.s.PushBool(card.isBlack());
				break;
				}
			
			case F.CardValue:
			{
				UnityEngine.Object c = vm.s.PopGameObject();
				var card = (CardScript)c;
				vm.s.PushInteger(card.v);
				break;
				}
			
			case F.CardColor:
			{
				UnityEngine.Object c = vm.s.PopGameObject();
				var card = (CardScript)c;
				vm.s.PushInteger(card.color);
				break;
				}
			
			case F.IsEmpty:
			{
				UnityEngine.Object deck = vm.s.PopGameObject();
				var pile = (DeckScript)deck;
				vm.s.PushBool(pile.isEmpty);
				break;
				}
			
			case F.GetCard:
			{
				// ( deck index -- card ): the index is on top and is used on pile.cards as is, so
				// it must lie between 0 and the card count minus one.
				int index = vm.s.PopInteger();
				UnityEngine.Object deck = vm.s.PopGameObject();
				var pile = (DeckScript)deck;
				vm.s.PushGameObject(pile.cards[index]);
				break;
				}
			
			case F.SetShow:
			{
				// ( flag card -- ): the card is on top and the flag beneath it; SetGris takes its
				// flag the same way.
				UnityEngine.Object c = vm.s.PopGameObject();
				var show = vm.s.PopBool();
				var card = (CardScript)c;
				card.show = show;
				break;
				}
				case F.SetGris:
			{
				UnityEngine.Object c = vm.s.PopGameObject();
				var gris = vm.s.PopBool();
				var card = (CardScript)c;
				card.grise = gris;
				break;
				}
			case F.GetShow:
			{
				UnityEngine.Object c = vm.s.PopGameObject();
				var card = (CardScript)c;
				vm.s.PushBool(card.show);
				break;
				}
			case F.GetGris:
			{
				UnityEngine.Object c = vm.s.PopGameObject();
				var card = (CardScript)c;
				vm.s.PushBool(card.grise);
				break;
				}
			case F.SetNDecks:
			{
				// ( min max -- ): max is on top. PopFloat also takes integers, so pushing 1 then 2
				// passes min 1.0 and max 2.0.
				float max = vm.s.PopFloat();
				float min = vm.s.PopFloat();
				cardsSize.SetNDecks(min,max);
				break;
				}
			
			case F.SetMaxRationHeight:
			{float max = vm.s.PopFloat();
			decksSizeOrientation.maxRatioHeight = max;
			break;}
		}
	}
}
