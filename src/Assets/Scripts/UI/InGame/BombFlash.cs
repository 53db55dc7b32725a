using UnityEngine;
using Assets.Utilities.MessageBus;
using System.Collections;

namespace Assets.Scripts.UI.InGame
{
public class BombFlash : MonoBehaviour 
{
	[SerializeField]
	FlashData[] flashes;

	private GameObject currentFlash;

	private bool isFlashing;

	private void Start()
	{
		MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, this.ProcessSystemEvents);
	}

	private void OnDestroy()
	{
		MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, this.ProcessSystemEvents);
	}

	private void ProcessSystemEvents(Message msg)
	{
		if( msg is BombFlashMessage && !isFlashing )
		{
			isFlashing = true;
			StartCoroutine(Flash());
		}
	}

	private IEnumerator Flash()
	{
		for( int i = 0; i < flashes.Length; i++ ) 
		{
			// Turn the frame object on
			flashes[i].Frame.SetActive(true);

			// Turn off the last frame
			if (currentFlash != null)
			{
				currentFlash.SetActive(false);
			}

			// Monitor the current flash object
			currentFlash = flashes[i].Frame;

			// Wait for the specified time, using realtime rather than delta time.
			// In practice this should always border on the FPS size + overhead.
			float threshold = Time.realtimeSinceStartup + flashes[i].Time;

			while ( Time.realtimeSinceStartup < threshold )
			{
				yield return new WaitForEndOfFrame();
			}
		}

		// turn off the last frame
		if (currentFlash != null)
		{
			currentFlash.SetActive(false);
			currentFlash = null;
		}

		isFlashing = false;
	}

	[System.Serializable]
	private struct FlashData
	{
		public GameObject Frame;
		public float Time;
	}
}
}
