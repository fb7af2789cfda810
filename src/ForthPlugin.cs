/*
 * Abstract contract for Forth extensions: a namespace, name-to-function-number resolution, and
 * running a resolved function on the Forth VM.
 */
using UnityEngine;

using Instr=Forth.KindValue;
using stackInt=System.Collections.Generic.Stack<int>;

abstract public class ForthPlugin : MonoBehaviour {

	public abstract string GetNamespace ();
	public abstract int ResolveFunction (string s);
	public abstract void ApplyFunction (int func, Forth vm);
}
