/*
 * On Start, sets up the ad providers through the AdvertisementServices singleton, creating it if
 * needed.
 */
namespace Assets.Scripts.Online
{
using Assets.Scripts.Online;

using UnityEngine;

public class AdvertisementInitialization : MonoBehaviour
{
	#region UNITY_CB
	private void Start() 
	{
		AdvertisementServices.Instance.Initialize();
	}
	#endregion
}
}
