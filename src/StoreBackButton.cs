/*
 * Store back button that runs the base click handling, then shows the transition image. Before
 * that, it saves through PersistentGameServices only if three things hold: the game service is
 * connected, the player chose to log in, and a ProgressToSaveMessage has arrived since Start
 * subscribed.
 */
using UnityEngine;

using Assets.Scripts.UI.Menus;
using Assets.Utilities.MessageBus;
using Assets.Scripts.Online;

public class StoreBackButton : MenuButton 
{
	[SerializeField]
	private GameObject transitionImage;
	private bool  progressNeedsSaving;
	protected override void Start()
	{
		base.Start ();
		MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
	}

	private void OnDestroy()
	{
		MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
	}

	protected override void OnClick ()
	{
		base.OnClick();

		if( ShouldSave() )
		{
			PersistentGameServices.Instance.SaveGame();
			
		}

		transitionImage.SetActive(true);
		
	}

	private bool ShouldSave()
	{
		bool isOnline = SA_Singleton<UM_GameServiceManager>.Instance.IsConnected;
		bool choseToLogin = GarnoLin.Infinity.Utilities.SystemState.Instance.ChoseToLoginToGPG;
		bool mustSave = progressNeedsSaving;

		return isOnline && choseToLogin && mustSave; 

	}
		
	private void ProcessSystemEvents( Message msg )
	{
		if( msg is ProgressToSaveMessage )
		{
			progressNeedsSaving = true;
		}
	}
}
