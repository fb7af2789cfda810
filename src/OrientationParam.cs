/*
 * At start, finds a component by its type name. Whenever the screen size changes, each listed
 * float member is written by reflection: the landscape value when width exceeds height, the
 * portrait value otherwise.
 */
using UnityEngine;
using System.Reflection;

public class OrientationParam : MonoBehaviour {
	[System.Serializable]
	public class P {
		public string field;
		public float landscapeValue;
		public float portraitValue;
	}
	public string type;
	public P[] parameters;
	public Component mh;
	void Start() {
		mh = this.GetComponent(type);
	}
	void affect(string name, float v)
	{
		var t = mh.GetType();
		// A public property with that name takes priority; if there is none, the public field of
		// that name is set instead.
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
		// Size key: 1024x768 gives 10240768. Because exsize starts at 0, the first frame always
		// applies the values.
		int size = Screen.width*10000+Screen.height;
		if(size!=exsize)
		{
			affect();
			exsize=size;
		}
	}
}
