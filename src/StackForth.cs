/*
 * Holds the Forth interpreter's data stack as one array of kinds plus a separate array per value
 * type. stack_kinds keeps the order of all values, while each typed array holds only values of its
 * own kind, in push order, with its own top index. With kinds [Integer, Bool, Integer], stack_ints
 * holds the two integers and stack_bools the one bool. Pushes and pops move the kinds index and
 * one typed index together, and over, dup, swap and Rot rearrange both layers. Every array holds
 * 100 entries.
 */
using UnityEngine;
using System.Collections;

public class StackForth {

	/// <summary>
	/// stacki_kinds is the total depth and each other stacki_ field the depth of its own array, so
	/// stacki_kinds equals the sum of the others.
	/// </summary>
	public Forth.KindValue[] stack_kinds; public int stacki_kinds=0;
	public object[] stack_object;public int stacki_objects = 0;
	public int[] stack_ints; public int stacki_ints = 0;
	public float[] stack_floats; public int stacki_floats=0;
	public string[] stack_strings; public int stacki_strings=0;
	public bool[] stack_bools; public int stacki_bools=0;
	/// <summary>
	/// Catch-all for kinds that getstack maps to D: the whole Value is stored here.
	/// </summary>
	public Forth.Value[] stack; public int stacki=0;
	public UnityEngine.Object[] stack_unity; public int stacki_unity=0;
	
	
	
	Forth.Value v = new Forth.Value();
	public StackForth() {
		// A 101st value of one kind, or 101 values in all, indexes past the end of an array and
		// throws.
		stack = new Forth.Value[100];
		stack_ints = new int[100];
		stack_bools = new bool[100];
		stack_strings = new string[100];
		stack_floats = new float[100];
		stack_kinds = new Forth.KindValue[100];
		stack_unity = new UnityEngine.Object[100];
		stack_object = new object[100];
		
	}
	
	/// <summary>
	/// I, B, O, U, W and F name the typed arrays; D stands for the stack array of whole Values,
	/// used for any other kind.
	/// </summary>
	enum stacks {I,B,O,U,W,F,D}
	stacks getstack(Forth.KindValue k) {
		
		
		switch(k) {
			case Forth.KindValue.Integer : return stacks.I;
			case Forth.KindValue.Bool : return stacks.B;
			case Forth.KindValue.K_GameObject : return stacks.U;
			case Forth.KindValue.Word : return stacks.W;
			case Forth.KindValue.Float : return stacks.F;
			case Forth.KindValue.K_object : return stacks.O;
			default : return stacks.D;
		}
	}
	public void Push(Forth.Value v) {
		 // The kind is recorded first, then the value goes to the one array its kind selects.
		 stack_kinds[stacki_kinds++] = v.kind;
		switch(v.kind) {
			case Forth.KindValue.Integer : stack_ints[stacki_ints++] = v.i; break;
			case Forth.KindValue.Float : stack_floats[stacki_floats++] = v.f; break;
			case Forth.KindValue.Word : stack_strings[stacki_strings++] = v.w; break;
			case Forth.KindValue.Bool : stack_bools[stacki_bools++] = v.b; break;
			case Forth.KindValue.K_GameObject : stack_unity[stacki_unity++] = v.u; break;
			case Forth.KindValue.K_object : stack_object[stacki_objects++] = v.ob; break;
			default :
				  stack[stacki++] = v;
				  break;
		}
	}
	public void Drop() {
		// Dropping only lowers indexes; the slot keeps its old content until a later push
		// overwrites it.
		stacki_kinds--;
		if (stacki_kinds < 0) Forth.LogError("Stack underflow");
		var k = stack_kinds[stacki_kinds];
		switch(k) {
			case Forth.KindValue.Integer : stacki_ints--;return;
			case Forth.KindValue.Bool : stacki_bools--;return;
			case Forth.KindValue.Word : stacki_strings--;return;
			case Forth.KindValue.Float : stacki_floats--;return;
			case Forth.KindValue.K_GameObject : stacki_unity--;return;
			case Forth.KindValue.K_object : stacki_objects--;return;
			default :
				  stacki--;
				  return;
		}
	}
	
	/// <summary>
	/// Each typed setter writes both the value and its kind, and Value is a struct, so nothing of
	/// an earlier pop is left in what a caller gets.
	/// </summary>
	public Forth.Value Pop() {
		
		
		stacki_kinds--;
		if (stacki_kinds < 0) Forth.LogError("Stack underflow");
		var k = stack_kinds[stacki_kinds];
		switch(k) {
			case Forth.KindValue.Integer : stacki_ints--;v.i = stack_ints[stacki_ints]; return v;
			case Forth.KindValue.Bool : stacki_bools--;v.b = stack_bools[stacki_bools]; return v;
			case Forth.KindValue.Word : stacki_strings--;v.w = stack_strings[stacki_strings]; return v;
			case Forth.KindValue.Float : stacki_floats--;v.f = stack_floats[stacki_floats]; return v;
			case Forth.KindValue.K_GameObject : stacki_unity--;v.u = stack_unity[stacki_unity]; return v;
			case Forth.KindValue.K_object : stacki_objects--;v.ob = stack_object[stacki_objects]; return v;
			default :
				  stacki--;
				  // Values of the catch-all kind come back as stored, not through the shared v.
				  return stack[stacki];
		}
	}
	public void PushInteger(int v) {
		stack_kinds[stacki_kinds] = Forth.KindValue.Integer;
		stacki_kinds++;
		stack_ints[stacki_ints++] = v;
	}
	public void PushObject(object o) {
		// Boxed ints, floats, strings and bools and any UnityEngine.Object go to their typed
		// arrays, so a later PopInteger or PopGameObject finds them. Anything else, including null
		// or a boxed double, goes to stack_object as K_object.
		if (o is int) {PushInteger((int)o);return;}
		if (o is UnityEngine.Object) {PushGameObject(o as UnityEngine.Object);return;}
		if (o is float) {PushFloat((float)o);return;}
		if (o is string) {PushString(o as string);return;}
		if (o is bool) {PushBool((bool)o); return;}
		stack_kinds[stacki_kinds] = Forth.KindValue.K_object;
		stacki_kinds++;
		stack_object[stacki_objects++] = o;
	}
	
	public void PushBool(bool b) {
		stack_kinds[stacki_kinds] = Forth.KindValue.Bool;
		stacki_kinds++;
		stack_bools[stacki_bools++] = b;
	}
	public void PushFloat(float f) {
		stack_kinds[stacki_kinds] = Forth.KindValue.Float;
		stacki_kinds++;
		stack_floats[stacki_floats++] = f;
	}
	public void PushString(string s) {
		stack_kinds[stacki_kinds] = Forth.KindValue.Word;
		stacki_kinds++;
		stack_strings[stacki_strings++] = s;
	}
	public void PushGameObject(UnityEngine.Object g) {
		stack_kinds[stacki_kinds] = Forth.KindValue.K_GameObject;
		stacki_kinds++;
		stack_unity[stacki_unity++] = g;
	}
	public UnityEngine.Object PopGameObject() {
		
		// Unlike the other typed pops, the kind is checked before any index moves; on a mismatch
		// Pop still removes the wrong value, so the stack loses one entry and the caller gets
		// null.
		if (stack_kinds[stacki_kinds-1] != Forth.KindValue.K_GameObject) {Forth.LogError("GameObject expected ! got " + stack_kinds[stacki_kinds-1] + " (" +Pop() + ")"); return null;}
	
		stacki_kinds--;
		
		stacki_unity--;
		return stack_unity[stacki_unity];
	}
	public object PopObject() {
		// Returns the top as object whatever its kind, boxing ints, floats and bools.
		stacki_kinds--;
		if (stack_kinds[stacki_kinds] == Forth.KindValue.K_object) {
		stacki_objects--;
		return stack_object[stacki_objects];
		}
		if (stack_kinds[stacki_kinds] == Forth.KindValue.K_GameObject) {
			
			
			stacki_unity--;
			return stack_unity[stacki_unity];
		}
		if (stack_kinds[stacki_kinds] == Forth.KindValue.Integer) {
			
			stacki_ints--;
			return stack_ints[stacki_ints];
		}
		if (stack_kinds[stacki_kinds] == Forth.KindValue.Float) {
			
			
			stacki_floats--;
			return stack_floats[stacki_floats];
		}
		if (stack_kinds[stacki_kinds] == Forth.KindValue.Bool) {
			
			stacki_bools--;
			return stack_bools[stacki_bools];
		}
		if (stack_kinds[stacki_kinds] == Forth.KindValue.Word) {
			
			stacki_strings--;
			return stack_strings[stacki_strings];
		}
		
		
		// For a catch-all kind the index is put back so Pop removes the value, and its ob field is
		// returned.
		stacki_kinds++;
		return Pop().ob;
	}
	
	public int PopInteger() {
		
		// No conversion here: a float on top is refused, unlike in PopFloat and PopString.
		stacki_kinds--;
		// On a mismatch the index is put back, so that the message pops and shows the wrong value itself.
		if (stack_kinds[stacki_kinds] != Forth.KindValue.Integer) {Forth.LogError("Integer expected ! got " + stack_kinds[stacki_kinds++] + " (" +Pop() + ")"); return 0;}
		
		stacki_ints--;
		return stack_ints[stacki_ints];
	}
	public string PopString() {
		// An integer or float on top is turned into text, so 7 comes back as "7"; a bool, object
		// or game object is logged and popped.
		stacki_kinds--;
		if (stack_kinds[stacki_kinds] == Forth.KindValue.Word) {
			stacki_strings--;
			return stack_strings[stacki_strings];
		}
		if (stack_kinds[stacki_kinds] == Forth.KindValue.Integer) {stacki_ints--;return "" + stack_ints[stacki_ints];}
		if (stack_kinds[stacki_kinds] == Forth.KindValue.Float) {stacki_floats--;return "" + stack_floats[stacki_floats];}
		Forth.LogError("String expected ! got " + stack_kinds[stacki_kinds++] + " (" +Pop() + ")");
		return "";
	}
	
	
	public float PopFloat() {
		
		// An integer is widened, so 3 pops as 3.0; any other kind is logged, popped and gives 0.
		stacki_kinds--;
		if (stack_kinds[stacki_kinds] == Forth.KindValue.Float) {stacki_floats--;return stack_floats[stacki_floats];}
		if (stack_kinds[stacki_kinds] == Forth.KindValue.Integer) {stacki_ints--;return stack_ints[stacki_ints];}
		Forth.LogError("Float expected ! got " + stack_kinds[stacki_kinds++] + " (" +Pop() + ")");
		return 0;
	}
	public bool PopBool() {
		// Strict: only a Bool entry is accepted, with no conversion from integers.
		stacki_kinds--;
		if (stack_kinds[stacki_kinds] != Forth.KindValue.Bool) {Forth.LogError("bool expected ! got " + stack_kinds[stacki_kinds++] + " (" +Pop() + ")"); return false;}
		
		stacki_bools--;
		return stack_bools[stacki_bools];
	}
	
	
	
	public Forth.KindValue headKind(int i) {
		// i counts from the top, 1 being the top and 2 the one below; nothing is removed, and
		// fewer than i entries logs an underflow.
		if (stacki_kinds < i) Forth.LogError("Stack underflow");
		return stack_kinds[stacki_kinds-i];
	}
	public Forth.KindValue headKind() {
		return this.headKind(1);
	}
	public Forth.KindValue sndKind() {
		return this.headKind(2);
	}
	public Forth.KindValue Kind3() {
		return this.headKind(3);
	}
	
	/// <summary>
	/// i is an absolute position counted from the bottom. The slot in the typed array is the number
	/// of values below i that live in the same array. For example, with kinds [Integer, Bool,
	/// Integer], item(2) reads stack_ints[1].
	/// </summary>
	public Forth.Value item(int i) {
		int slot = 0;
		var k = stack_kinds[i];
		for(int j = 0;j<i;j++) {
			if (getstack(stack_kinds[j]) == getstack(k))slot++;
		}
		var valeur = new Forth.Value();
		switch(getstack(k)) {
			case stacks.B : valeur.b = stack_bools[slot];break;
			case stacks.F : valeur.f = stack_floats[slot];break;
			case stacks.I : valeur.i = stack_ints[slot];break;
			case stacks.O : valeur.ob = stack_object[slot];break;
			case stacks.U : valeur.u = stack_unity[slot];break;
			case stacks.W : valeur.w = stack_strings[slot]; break;
			case stacks.D : return stack[slot];
		}
		return valeur;
	}
	
	
	void over<T>(T[] tab,int max) {
		// max is the array's depth, which is its first free slot; the value two below it is copied
		// there and the caller raises the depth afterwards.
		tab[max] = tab[max-2];
	}
	
	void dup<T>(T[] tab, int max) {
		tab[max] = tab[max - 1];
	}
	/// <summary>
	/// When the top two values share an array, the copy sits two below in it. Otherwise the
	/// second value is the top of its own array, so that array's top is duplicated.
	/// </summary>
	public void over() {
		Forth.KindValue k1 = this.headKind();
		Forth.KindValue k2 = this.sndKind();
		stack_kinds[stacki_kinds] = k2;
		
		stacki_kinds++;
		
		// For example ints [4, 9] with kinds [Integer, Integer] become [4, 9, 4]; with kinds
		// [Integer, Bool] the second entry is the top int, so dup copies it.
		if (getstack(k1) == getstack(k2)) switch(getstack(k2)) {
			case stacks.B : over<bool>(stack_bools,stacki_bools); stacki_bools++; break;
			case stacks.F : over<float>(stack_floats,stacki_floats); stacki_floats++; break;
			case stacks.I : over<int>(stack_ints,stacki_ints); stacki_ints++; break;
			case stacks.O : over<object>(stack_object,stacki_objects); stacki_objects++; break;
			case stacks.U : over<UnityEngine.Object>(stack_unity,stacki_unity); stacki_unity++; break;
			case stacks.W : over<string>(stack_strings,stacki_strings); stacki_strings++; break;
			case stacks.D : over<Forth.Value>(stack,stacki); stacki++; break;
		}
		else {
			switch(getstack(k2)) {
				case stacks.B : dup<bool>(stack_bools,stacki_bools); stacki_bools++; break;
				case stacks.F : dup<float>(stack_floats,stacki_floats); stacki_floats++; break;
				case stacks.I : dup<int>(stack_ints,stacki_ints); stacki_ints++; break;
				case stacks.O : dup<object>(stack_object,stacki_objects); stacki_objects++; break;
				case stacks.U : dup<UnityEngine.Object>(stack_unity,stacki_unity); stacki_unity++; break;
				case stacks.W : dup<string>(stack_strings,stacki_strings); stacki_strings++; break;
				case stacks.D : dup<Forth.Value>(stack,stacki); stacki++; break;
			}
		}
		
	}
	
	
	
	
	
	public void dup() {
		Forth.KindValue k1 = this.headKind();
		// The copy takes the top's kind and its array's top slot, so ints [4, 9] become [4, 9, 9].
		stack_kinds[stacki_kinds] = k1;
		
		stacki_kinds++;
		stacks s = getstack(k1);
		switch(s) {
			case stacks.B : dup<bool>(stack_bools,stacki_bools); stacki_bools++; break;
			case stacks.F : dup<float>(stack_floats,stacki_floats); stacki_floats++; break;
			case stacks.I : dup<int>(stack_ints,stacki_ints); stacki_ints++; break;
			case stacks.O : dup<object>(stack_object,stacki_objects); stacki_objects++; break;
			case stacks.U : dup<UnityEngine.Object>(stack_unity,stacki_unity); stacki_unity++; break;
			case stacks.W : dup<string>(stack_strings,stacki_strings); stacki_strings++; break;
			case stacks.D : dup<Forth.Value>(stack,stacki); stacki++; break;
		}
	}
	void swap<T>(T[] tab, int max) {
		// Exchanges the top two slots of one typed array; max is that array's depth.
		T t = tab[max - 1];
		tab[max-1] = tab[max-2];
		tab[max-2] = t;
	}
	
	/// <summary>
	/// The two kind entries are always swapped. Values in separate arrays need nothing more; two
	/// values of one array (such as a Vector2 and a Vector3) are swapped there too.
	/// </summary>
	public void swap() {
		Forth.KindValue k1 = this.headKind();
		Forth.KindValue k2 = this.sndKind();
		stacks s1 = getstack(k1);
		stacks s2 = getstack(k2);
		stack_kinds[stacki_kinds-1] = k2;
		stack_kinds[stacki_kinds-2] = k1;
		if (s1 != s2) {
			return;
		}
		switch(s1) {
			case stacks.B : swap<bool>(stack_bools,stacki_bools); break;
			case stacks.F : swap<float>(stack_floats,stacki_floats); break;
			case stacks.I : swap<int>(stack_ints,stacki_ints); break;
			case stacks.O : swap<object>(stack_object,stacki_objects); break;
			case stacks.U : swap<UnityEngine.Object>(stack_unity,stacki_unity); break;
			case stacks.W : swap<string>(stack_strings,stacki_strings); break;
			case stacks.D : swap<Forth.Value>(stack,stacki); break;
		}
	}
	
	void rot<T>(T[]tab,int max) {
		// With a, b, c in the top three slots and c on top, the result is c, a, b: the top sinks
		// to third and the other two rise one place.
		T t = tab[max-1];
	  tab[max-1] = tab[max-2];
	  tab[max-2] = tab[max-3];
	  tab[max-3] = t;
	}
	
	public void Rot() {
		Forth.KindValue k1 = this.headKind();
		Forth.KindValue k2 = this.sndKind();
		Forth.KindValue k3 =  this.Kind3();
		stacks s1 = getstack(k1);
		stacks s2 = getstack(k2);
		stacks s3 = getstack(k3);
		// The kinds are rotated first; the branches below then fix whichever typed arrays the move
		// reorders.
		rot<Forth.KindValue>(stack_kinds,stacki_kinds);
		// All three in one array: that array is rotated the same way as the kinds.
		if ((s1 == s2) && (s2 == s3)) {
			switch(s1) {
			case stacks.B : rot<bool>(stack_bools,stacki_bools); break;
			case stacks.F : rot<float>(stack_floats,stacki_floats); break;
			case stacks.I : rot<int>(stack_ints,stacki_ints); break;
			case stacks.O : rot<object>(stack_object,stacki_objects); break;
			case stacks.U : rot<UnityEngine.Object>(stack_unity,stacki_unity); break;
			case stacks.W : rot<string>(stack_strings,stacki_strings); break;
			case stacks.D : rot<Forth.Value>(stack,stacki); break;
			}
			return;
		}
		// The top's array differs from both others, so no typed array changes order and only the
		// kinds move; two values below that share an array keep their order.
		if ((s1 != s2) && (s1 != s3)) {
			stack_kinds[stacki_kinds-1] = k2;
		    stack_kinds[stacki_kinds-2] = k3;
		    stack_kinds[stacki_kinds-3] = k1;
		    return;
		}
		// The top shares its array with exactly one of the other two and now sits below it, so
		// those two swap in that array.
		switch(s1) {
		case stacks.B : swap<bool>(stack_bools,stacki_bools); break;
		case stacks.F : swap<float>(stack_floats,stacki_floats); break;
		case stacks.I : swap<int>(stack_ints,stacki_ints); break;
		case stacks.O : swap<object>(stack_object,stacki_objects); break;
		case stacks.U : swap<UnityEngine.Object>(stack_unity,stacki_unity); break;
		case stacks.W : swap<string>(stack_strings,stacki_strings); break;
		case stacks.D : swap<Forth.Value>(stack,stacki); break;
		}
	}
}
