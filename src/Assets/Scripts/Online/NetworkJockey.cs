/*
 * Starts a network test through PersistentGameServices unless the game service manager already
 * reports a connection. By default it does this on Start, passing its timeout, attempt count and
 * test address.
 */
namespace Assets.Scripts.Online
{
using Assets.Utilities.MessageBus;

using UnityEngine;

public class NetworkJockey : MonoBehaviour
{
#region INSPECTOR
	[SerializeField]
	private bool connectOnStart = true;
	[SerializeField]
	private float timeOut = 5.0f;
	[SerializeField]
	private int connectionAttempts = 5;
#endregion
	private const string TestSite = @"http://www.google.com";
	private int failCount;
	private bool connectionResult;

#region UNITY_CB
	private void Start()
	{
		if(connectOnStart)
		{
			TestConnection();
		}
	}
#endregion
	public void TestConnection()
	{
		// Skipped when already connected, so no needless test runs.
		if(!SA_Singleton<UM_GameServiceManager>.Instance.IsConnected)
			PersistentGameServices.Instance.TestNetwork(this.timeOut, this.connectionAttempts, TestSite);
	}
}
}
