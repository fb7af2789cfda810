using System;
using System.Collections.Generic;
using UnityEngine;

public class RemoveMe : MonoBehaviour
{
	private class C
	{
		public int eventMask;

		public UICamera cam;

		public C(UICamera cam, int eventMask)
		{
			this.cam = cam;
			this.eventMask = eventMask;
		}
	}

	private UICamera thiscam;

	private List<RemoveMe.C> li;

	/// <summary>
	/// Blocks all NGUI input while this object exists by zeroing every camera's event mask, keeping
	/// the old masks to restore.
	/// </summary>
	private void Awake()
	{
		this.li = new List<RemoveMe.C>();
		Camera[] allCameras = Camera.allCameras;
		for (int i = 0; i < allCameras.Length; i++)
		{
			Camera camera = allCameras[i];
			UICamera component = camera.GetComponent<UICamera>();
			// Assumes every camera has a UICamera component.
			this.li.Add(new RemoveMe.C(component, (int)component.eventReceiverMask));
			component.eventReceiverMask = 0;
		}
	}

	private void Remove()
	{
		foreach (RemoveMe.C current in this.li)
		{
			// Restores the saved masks before destroying the object, re-enabling input.
			current.cam.eventReceiverMask = (LayerMask)current.eventMask;
		}
		UnityEngine.Object.Destroy(this.gameObject);
	}
}
