/*
 * Each frame moves this object to the average world position of the listed objects, then shifts it
 * by dec in local space.
 */
using System.Collections.Generic;
using UnityEngine;

public class Barycentre : MonoBehaviour
{
	public Vector3 dec;

	public List<GameObject> gameobjects = new List<GameObject>();

	private void Update()
	{
		Vector3 sum = Vector3.zero;
		foreach (GameObject go in this.gameobjects)
		{
			sum += go.transform.position;
		}
		base.transform.position = sum / this.gameobjects.Count;
		base.transform.localPosition += this.dec;
	}
}
