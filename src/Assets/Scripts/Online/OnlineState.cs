/*
 * Tracks whether the device can reach the internet by fetching a web page in a coroutine. It
 * caches the outcome as IsOnline and publishes a ConnectionStateMessage. Update acts as a
 * watchdog: if a check is still running after checkTimeout seconds of real time, it stops the
 * coroutine and reports offline. CheckConnection cancels any running check first, so the latest
 * call decides the outcome.
 */
namespace Assets.Scripts.Online
{
using System.Collections;

using Assets.Utilities.MessageBus;

using UnityEngine;

public class OnlineState : MonoBehaviour
{
	#region INSPECTOR
	[SerializeField]
	private float checkTimeout = 5f;
	#endregion
	private bool checking;
	private float startStamp;
	private float timeoutStamp;
	private OnlineStatus cachedResult;
	private IEnumerator connectionCheck;

	public OnlineStatus IsOnline
	{
		get
		{
			return cachedResult;
		}
	}

#region UNITY_CB
	private void Start()
	{
		CheckConnection();
	}
	
	private void Update()
	{
		if(this.checking)
		{
			// realtimeSinceStartup ignores timeScale, so the timeout still runs while the game is
			// paused. A check started at 10.0 with checkTimeout 5 gives up at 15.0.
			if(Time.realtimeSinceStartup >= timeoutStamp)
			{
				checking = false;
				StopCoroutine(connectionCheck);
				cachedResult = OnlineStatus.Offline;
				MessageBus.Instance.PublishMessage(new ConnectionStateMessage(false));
				connectionCheck = null;
			}
		}
	}
	#endregion

	public void CheckConnection()
	{
		if(this.connectionCheck != null)
		{
			StopCoroutine(this.connectionCheck);
		}
		this.checking = true;
		this.cachedResult = OnlineStatus.Checking;
		this.startStamp = Time.realtimeSinceStartup;
		this.timeoutStamp = this.startStamp + this.checkTimeout;
		connectionCheck = CheckConnectionHelper();
		StartCoroutine(connectionCheck);
	}
	
	private IEnumerator CheckConnectionHelper()
	{		
		WWW google = new WWW("www.google.com");
		yield return google;
		// if there was an error, it is likely that the game does not
		// have access to the network, thus it is offline
		if(google.isDone && google.bytesDownloaded > 0)
		{
			cachedResult = OnlineStatus.Online;
			MessageBus.Instance.PublishMessage(new ConnectionStateMessage(true));
		}
		else if(google.isDone && google.bytesDownloaded == 0 || !google.isDone)
		{
			cachedResult = OnlineStatus.Offline;
			MessageBus.Instance.PublishMessage(new ConnectionStateMessage(false));
		}
		// Clearing these keeps Update from reporting a timeout after a result has already been
		// published.
		connectionCheck = null;
		checking = false;
	}
}
}
