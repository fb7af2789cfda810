/*
 * Blocks UI input while this object exists: Awake saves each UICamera's event mask and sets it to
 * zero, and Remove puts the saved masks back and destroys the object.
 */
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

	private List<RemoveMe.C> savedMasks;

	private void Awake()
	{
		this.savedMasks = new List<RemoveMe.C>();
		foreach (Camera camera in Camera.allCameras)
		{
			UICamera uiCamera = camera.GetComponent<UICamera>();
			// Every active camera must carry a UICamera, since the result of GetComponent is used
			// without a check.
			this.savedMasks.Add(new RemoveMe.C(uiCamera, uiCamera.eventReceiverMask));
			uiCamera.eventReceiverMask = 0;
		}
	}

	private void Remove()
	{
		foreach (RemoveMe.C saved in this.savedMasks)
		{
			saved.cam.eventReceiverMask = saved.eventMask;
		}
		UnityEngine.Object.Destroy(this.gameObject);
	}
}
