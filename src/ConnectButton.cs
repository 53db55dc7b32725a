/*
 * On click, starts a connection through PersistentGameServices unless it is already connected.
 */
using UnityEngine;
using Assets.Scripts.Online;

public class ConnectButton : MonoBehaviour
{
	private void OnClick()
	{
		if (!PersistentGameServices.IsConnected)
		{
			PersistentGameServices.Instance.Connect();
		}
	}
}
