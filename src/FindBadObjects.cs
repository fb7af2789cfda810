using System;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class FindBadObjects : MonoBehaviour
{
	public List<GameObject> badObjects;

	public bool update;

	private void Start()
	{
		// Destroyed on Start, so in play mode it does nothing; the scan runs only in edit mode
		// through the update flag.
		UnityEngine.Object.Destroy(this);
	}

	private void Update()
	{
		// The inspector flag acts as a one-shot button: it is cleared before scanning so the scan
		// runs once per tick.
		if (!this.update)
		{
			return;
		}
		this.update = false;
		this.badObjects = new List<GameObject>();
		this.check(base.gameObject);
	}

	private void check(GameObject g)
	{
		// Children are checked first, so nested bad objects are listed before their parents.
		for (int i = 0; i < g.transform.childCount; i++)
		{
			this.check(g.transform.GetChild(i).gameObject);
		}
		UISprite component = g.GetComponent<UISprite>();
		UILabel component2 = g.GetComponent<UILabel>();
		if (component != null)
		{
			Debug.Log(string.Concat(new object[]
			{
				"sprite = ",
				component.spriteName,
				" atlas = ",
				component.atlas
			}));
		}
		// Only the first matching problem is recorded per object, so each object is listed at most
		// once.
		if (component2 != null && component2.font == null)
		{
			this.badObjects.Add(g);
		}
		else if (component != null && component.atlas == null)
		{
			this.badObjects.Add(g);
		}
		else if (component != null && component.spriteName == null)
		{
			this.badObjects.Add(g);
		}
		else if (component != null && component.atlas != null && component.atlas.GetSprite(component.spriteName) == null)
		{
			this.badObjects.Add(g);
		}
	}
}
