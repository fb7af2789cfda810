/*
 * Runs Forth scripts inside a scene built on demand and checks what they leave: the typed data
 * stack, the return stack index, the static pause flag and the engine's error count. The
 * constructor clears static engine and interpreter state, which would otherwise carry a paused VM
 * or leftover errors from one test into the next. run installs a scene builder that creates the
 * plugins, the Forth component and two cards, then loads the scene so the scripts execute. Calls
 * from C# into Forth go through startCall, then addCallParam, then forthCallBool, in that order.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The rules of the Forth interpreter and its typed stack, run as a scene holds them: a Forth
// component whose filenames name test scripts (tests/Forth/*.txt, copied to Resources/ForthTests).
// Each script starts with Core.txt, which builds ":" ";" IF ELSE THEN BEGIN UNTIL from the primitives.
public class ForthTests {
	/// <summary>
	/// Set by the scene builder while run loads the scene; it stays null until run has been called.
	/// </summary>
	Forth f;
	/// <summary>
	/// Filled in the builder's order: cards[0] is "c7" (value 6, colour 2) and cards[1] is "c1"
	/// (value 0, colour 1).
	/// </summary>
	readonly List<CardScript> cards = new List<CardScript> ();

	public ForthTests ()
	{
		Engine.Reset ();
		Forth.paused = false;
		Forth.overrideFilenames = null;
	}

	// A plugin placed before Card in the plugin list, so that Card:: words must find their own slot.
	class TwicePlugin : ForthPlugin {
		public override string GetNamespace () { return "Twice"; }
		public override int ResolveFunction (string s) { return s == "Twice" ? 0 : -1; }
		/// <summary>
		/// Pops one integer and pushes it doubled, so a stack holding 21 ends up holding 42.
		/// </summary>
		public override void ApplyFunction (int func, Forth vm) { vm.s.PushInteger (2 * vm.s.PopInteger ()); }
	}

	void run (string script)
	{
		// The builder runs only inside Engine.LoadScene, which means f and cards are empty until
		// the call below returns.
		Engine.SceneBuilder = name => {
			var root = new GameObject ("root");
			var twice = root.AddComponent<TwicePlugin> ();
			var cardPlugin = root.AddComponent<ForthCardsPlugin> ();
			f = root.AddComponent<Forth> ();
			f.plugins = new List<ForthPlugin> { twice, cardPlugin };
			// Names are resource paths without extension; Core comes first so that its defining
			// words exist before the test script is read.
			f.filenames = new List<string> { "ForthTests/Core", "ForthTests/" + script };
			cards.Add (card ("c7", 6, 2));
			cards.Add (card ("c1", 0, 1));
		};
		Engine.LoadScene ("t");
	}

	static CardScript card (string name, int v, int color)
	{
		var go = new GameObject (name);
		go.AddComponent<BoxCollider> ();
		var c = go.AddComponent<CardScript> ();
		// The four sprites are children of the card so that its display fields are set;
		// PluginWordsActOnTheCard reads black.enabled.
		c.labelImg = sprite (go);
		c.bg = sprite (go);
		c.bgdeco = sprite (go);
		c.black = sprite (go);
		c._v = v;
		c.color = color;
		go.name = name;
		return c;
	}

	static UISprite sprite (GameObject parent)
	{
		var s = new GameObject ("sprite").AddComponent<UISprite> ();
		s.transform.parent = parent.transform;
		return s;
	}

	// The data stack, bottom first; emptied by reading it.
	string stack ()
	{
		var items = new List<string> ();
		// stacki_kinds counts the items left; inserting each popped item at the front restores
		// bottom-first order, so pushes 1 then 2 read "int:1 int:2". An empty stack yields "".
		while (f.s.stacki_kinds > 0)
			items.Insert (0, f.s.Pop ().ToString ());
		return string.Join (" ", items);
	}

	[Theory]
	[InlineData ("Arith", "int:5 int:3 float:3.5 float:4.5 int:4 int:1 V2(8,12) V3(0.5,1,1.5) V3(0.5,1.5,2.5)")]
	[InlineData ("Compare", "true true true true false true false true false true")]
	[InlineData ("Swap", "word:a int:1 int:2 float:3.5 int:2 float:2.5 int:1 word:b int:3 int:1 word:c int:3 word:d int:2 int:3 int:1 int:2 V2(2,4)")]
	[InlineData ("Compile", "int:42 int:25 int:3 false true")]
	[InlineData ("Branch", "int:3 int:4 int:-1 int:0 int:1 int:10")]
	[InlineData ("RStack", "int:1 int:3 int:2 int:20 int:7")]
	[InlineData ("Cards", "int:6 int:2 true true int:42")]
	[InlineData ("NoNewline", "int:12 int:30")]
	public void ScriptLeavesItsResults (string script, string expected)
	{
		run (script);
		Assert.Equal (expected, stack ());
		// A return stack index of 0 means every word that was called has returned.
		Assert.Equal (0, f.rstacki);
		Assert.False (Forth.paused);
		Assert.Equal (0, Engine.Errors);
	}

	[Fact]
	public void PluginWordsActOnTheCard ()
	{
		run ("Cards");
		Assert.True (cards [0].grise);
		Assert.True (cards [0].black.enabled);
	}

	[Fact]
	public void CallFromCSharpReturnsTheRoutinesBoolAndTheVmGoesOn ()
	{
		run ("Call");
		int black = Forth.PrimitiveLinkedList.byname ("black?").addr;
		// Looks up "black?" by name and calls it with c1 (colour 1), then again with c7 (colour
		// 2), so that one routine gives both answers.
		f.startCall (black);
		f.addCallParam (cards [1]);
		bool red = f.forthCallBool ();
		f.startCall (black);
		f.addCallParam (cards [0]);
		Assert.True (f.forthCallBool ());
		Assert.False (red);
		// Waits counted before Engine.Run; a larger count afterwards shows that the script kept
		// running after the C# calls.
		int waits = f.waitUsed;
		Engine.Run (0.2f);
		Assert.Equal (1, f.rstacki);
		Assert.True (f.waitUsed > waits);
		Assert.Equal (0, f.s.stacki_kinds);
		Assert.Equal (0, Engine.Errors);
	}

	[Fact]
	public void CallThatLeavesAnExtraValuePausesTheVm ()
	{
		run ("Call");
		f.startCall (Forth.PrimitiveLinkedList.byname ("leaky").addr);
		f.addCallParam (cards [0]);
		f.forthCallBool ();
		Assert.True (Forth.paused);
		Assert.Equal (1, Engine.Errors);
	}

	[Theory]
	[InlineData ("BadAdd", "int:1 true")]
	[InlineData ("BadEq", "int:1 word:a")]
	[InlineData ("BadInt", "int:1")]
	[InlineData ("BadString", "int:1 §NULL")]
	[InlineData ("NullGet", "???")]
	[InlineData ("NullSet", "")]
	[InlineData ("NullCall", "")]
	[InlineData ("NoRStack", "int:-1")]
	[InlineData ("BadCodePtr", "")]
	public void ErrorPausesTheVmBeforeTheNextWord (string script, string expected)
	{
		run (script);
		// Half a second of engine time, so any word after the failing one would have run had the
		// VM not paused; the stack read below shows only what was pushed before the error.
		Engine.Run (0.5f);
		Assert.True (Forth.paused);
		Assert.Equal (1, Engine.Errors);
		Assert.Equal (expected, stack ());
	}

	[Fact]
	public void UnknownWordIsPushedAsTextWithAWarningWithoutPausing ()
	{
		run ("Unknown");
		Assert.False (Forth.paused);
		Assert.Equal (1, Engine.Errors);
		// The unknown word goes onto the stack as text and the script carries on to push 99, with
		// one error counted and no pause.
		Assert.Equal ("word:nosuchword int:99", stack ());
	}
}
