/*
 * An edit-mode helper: setting update walks this object's hierarchy children first, logs every
 * sprite with its atlas, and collects objects whose label has no font, or whose sprite has no
 * atlas, no name or a name its atlas lacks.
 */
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
		UnityEngine.Object.Destroy(this);
	}

	private void Update()
	{
		if (!this.update)
		{
			return;
		}
		// Cleared at once so each setting of the flag runs one scan, and the list is rebuilt on
		// every run.
		this.update = false;
		this.badObjects = new List<GameObject>();
		this.check(base.gameObject);
	}

	private void check(GameObject g)
	{
		for (int i = 0; i < g.transform.childCount; i++)
		{
			this.check(g.transform.GetChild(i).gameObject);
		}
		UISprite sprite = g.GetComponent<UISprite>();
		UILabel label = g.GetComponent<UILabel>();
		if (sprite != null)
		{
			Debug.Log(string.Concat(new object[]
			{
				"sprite = ",
				sprite.spriteName,
				" atlas = ",
				sprite.atlas
			}));
		}
		// The else-if chain adds an object at most once, at its first failing check.
		if (label != null && label.font == null)
		{
			this.badObjects.Add(g);
		}
		else if (sprite != null && sprite.atlas == null)
		{
			this.badObjects.Add(g);
		}
		else if (sprite != null && sprite.spriteName == null)
		{
			this.badObjects.Add(g);
		}
		else if (sprite != null && sprite.atlas != null && sprite.atlas.GetSprite(sprite.spriteName) == null)
		{
			this.badObjects.Add(g);
		}
	}
}
