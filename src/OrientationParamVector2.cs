/*
 * Works like the float version, but writes Vector2 members of a component found by type name
 * whenever the screen size changes. Landscape values are used when width exceeds height, portrait
 * values otherwise.
 */
using UnityEngine;
using System.Reflection;

public class OrientationParamVector2 : MonoBehaviour {
	[System.Serializable]
	public class P {
		public string field;
		public Vector2 landscapeValue;
		public Vector2 portraitValue;
	}
	public string type;
	public P[] parameters;
	public Component mh;
	void Start() {
		mh = this.GetComponent(type);
	}
	void affect(string name, Vector2 v)
	{
		var t = mh.GetType();
		// A property with the given name is tried first, and a public field is used when no such
		// property exists.
		PropertyInfo info = t.GetProperty(name);
		if (info != null) {
			try {
				info.SetValue(mh, v, null);
			}
			catch(System.ArgumentException e){
				Debug.LogError(e);
			}
		}else
		{	
			var field =  t.GetField(name);
			field.SetValue(mh, v);
		}
	}
	void affect()
	{
		foreach(P p in parameters)
		{
			if(Screen.width>Screen.height)
			{
				affect(p.field,p.landscapeValue);
			}
			else{
				affect(p.field,p.portraitValue);		
			}
		}
	}
	int exsize;
	void Update()
	{
		int size = Screen.width*10000+Screen.height;
		if(size!=exsize)
		{
			// exsize is stored before the values are applied, so a write that throws is not
			// retried until the size changes again.
			exsize=size;
			affect();
		}
	}
}
