/*
 * Drives the main menu as a four-state machine that starts in Cutscene and routes each
 * system-event message to the handler for the current state. When the main overlay has come in, it
 * either prompts the player to connect or goes to Normal. A connect attempt runs through a chain
 * of overlays: the choice dialog, then the connecting overlay whose entrance starts a network test
 * and then the service connection, then a result overlay whose exit returns to Normal. Results
 * travel as ConnectionStateMessage, and cachedConnectionResult holds the outcome until the
 * connecting overlay has left. In Loading it waits for the load overlay to leave before moving to
 * the game.
 */
using UnityEngine;
using Assets.Utilities.MessageBus;
using Assets.Scripts.UI.Overlays;
using Assets.Scripts.Online;
using GarnoLin.Infinity.Utilities;

namespace Assets.Scripts.UI.MainMenu
{
	public class MainMenuUIChoreographer : SimpleChoreographer
	{
		private enum MainMenuState
		{
			Normal,
			Cutscene,
			Connecting,
			Loading
		}
		
		/// <summary>
		/// Editor-only switches: the first lets the prompt appear after the cutscene in the editor,
		/// the second is the faked connection outcome, since in the editor AttemptGPGConnection
		/// skips the real Connect call.
		/// </summary>
		[SerializeField]
		private bool promptConnectionInEditor = true;
		[SerializeField]
		private bool fakeSuccessInEditor = true;
		
		/// <summary>
		/// Starting in Cutscene means every message except the main overlay's
		/// TransitionInDoneMessage is ignored until the intro finishes.
		/// </summary>
		private MainMenuState internalState = MainMenuState.Cutscene;
		private MainMenuStateTransitioner transitioner;
		
		/// <summary>
		/// Set when the player accepts the connect dialog; it decides whether the dialog's exit
		/// leads to the connecting overlay and whether that overlay's entrance starts a network
		/// test or reports failure.
		/// </summary>
		private bool waitingForConnection;
		/// <summary>
		/// Set when the connect flow was started by the leaderboards button, so that a successful
		/// connection then opens the leaderboards.
		/// </summary>
		private bool openLeaderboardsOnConnect;
		private bool cancelledLoad;
		/// <summary>
		/// Outcome of the latest attempt, kept until the connecting overlay's exit finishes so the
		/// result overlay can be given it.
		/// </summary>
		private bool cachedConnectionResult;
		
		[SerializeField]
		private OverlayInformation connectToGPGOverlay;
		
		[SerializeField]
		private OverlayInformation connectingOverlay;
		
		[SerializeField]
		private OverlayInformation connectionResultOverlay;
		
		[SerializeField]
		private OverlayInformation loadSaveGamesOverlay;
		
		void Awake()
		{
			transitioner = GameObject.FindObjectOfType<MainMenuStateTransitioner>();
		}
		
		void Start()
		{
			// The service events subscribed in AttemptGPGConnection are also removed in OnDestroy,
			// in case an attempt is still pending when this object goes away.
			MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
		}
		
		void OnDestroy()
		{
			MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
			UM_GameServiceManager.OnPlayerConnected -= this.OnPlayerConnected;
			UM_GameServiceManager.OnPlayerDisconnected -= this.OnPlayerDisconnected;
		}
		
		private void ProcessSystemEvents(Message msg)
		{
			// Each message goes only to the current state's handler, so the same message type can
			// mean different things, or nothing, depending on state.
			switch (internalState)
			{
			case MainMenuState.Cutscene:
				ProcessCutsceneEvents(msg);
				break;
			case MainMenuState.Normal:
				ProcessNormalEvents(msg);
				break;
			case MainMenuState.Connecting:
				ProcessConnectingEvents(msg);
				break;
			case MainMenuState.Loading:
				ProcessLoadingEvents(msg);
				break;
			}
		}
		
		private void ProcessCutsceneEvents(Message msg)
		{
			if (msg is TransitionInDoneMessage)
			{
				OverlayType ot = (msg as TransitionInDoneMessage).Type;
				// Only the main overlay's entrance ends the cutscene; entrances of other overlays
				// are ignored here.
				if (ot == OverlayType.Main)
				{
					FindStateAfterCutscene();
				}
			}
		}
		
		private void ProcessNormalEvents(Message msg)
		{
			if (msg is OpenLeaderboardsMessage)
			{
				// When not connected, the leaderboards are deferred: the connect prompt is shown
				// and openLeaderboardsOnConnect opens them after a successful connection.
				if (!SA_Singleton<UM_GameServiceManager>.Instance.IsConnected)
				{
					internalState = MainMenuState.Connecting;
					openLeaderboardsOnConnect = true;
					SummonOverlayHelper(connectToGPGOverlay);
				}
				else
					SA_Singleton<UM_GameServiceManager>.Instance.ShowLeaderBoardsUI();
			}
			else if (msg is WaitForLoadSavesMessage)
			{
				internalState = MainMenuState.Loading;
				SummonLoadSaveGamesOverlay();
			}
		}
		
		private void ProcessConnectingEvents(Message msg)
		{
			if (msg is DialogResultMessage)
			{
				// Accepting only records the choice; the connecting overlay is summoned later,
				// once this dialog's exit has finished.
				if ((msg as DialogResultMessage).Result)
				{
					SystemState.Instance.ChoseToLoginToGPG = true;
					waitingForConnection = true;
				}
				else
				{
					// Declining goes straight back to Normal, drops any pending leaderboards
					// request and re-enables colliders.
					waitingForConnection = false;
					openLeaderboardsOnConnect = false;
					internalState = MainMenuState.Normal;
					MessageBus.Instance.PublishMessage(new ColliderEnableMessage(true));
					SystemState.Instance.ChoseToLoginToGPG = false;
				}
			}
			else if (msg is CancelConnectionAttemptMessage)
			{
				// Cancelling aborts the running network test and reports failure at once.
				waitingForConnection = false;
				PersistentGameServices.Instance.AbortNetworkTest();
				QueueDisplayResult(false);
			}
			else if (msg is ConnectionTestResultMessage)
			{
				// Only a positive network test moves on to the real connection; otherwise failure
				// is reported without trying.
				if ((msg as ConnectionTestResultMessage).IsOnline)
					AttemptGPGConnection();
				else
					QueueDisplayResult(false);
			}
			// Test the network once the connecting overlay is in, so that its result finds it there; a cancelled attempt gives its failure again, which the overlay now takes.
			else if (msg is TransitionInDoneMessage && (msg as TransitionInDoneMessage).Type == OverlayType.Connecting)
			{
				if (waitingForConnection)
					PersistentGameServices.Instance.TestNetwork();
				else
					QueueDisplayResult(false);
			}
			else if (msg is TransitionOutDoneMessage)
			{
				OverlayType ot = (msg as TransitionOutDoneMessage).Type;
				// Return to normal state after "error" is released.
				if (ot == OverlayType.ConnectionResult)
				{
					internalState = MainMenuState.Normal;
					MessageBus.Instance.PublishMessage(new ColliderEnableMessage(true));
				}
				// Transition to the connecting overlay upon exit of the choice dialog, if the player chose to connect.
				else if (waitingForConnection && ot == OverlayType.AttemptConnection)
					SummonOverlayHelper(connectingOverlay);
				// We're done attempting and we can move to the results overlay.
				else if (ot == OverlayType.Connecting)
					SummonConnectionResultOverlay(cachedConnectionResult);
			}
		}
		
		private void ProcessLoadingEvents(Message msg)
		{
			// Cancelling only asks the services to stop loading; the state stays Loading, and the
			// game is entered once the load overlay's exit finishes.
			if (msg is CancelLoadSavesMessage)
				PersistentGameServices.Instance.CancelLoadingGameSaves();
			else if (msg is TransitionOutDoneMessage)
			{
				OverlayType ot = (msg as TransitionOutDoneMessage).Type;
				
				// Transition to game once the load overlay leaves.
				if (ot == OverlayType.LoadingSaves)
				{
					transitioner.TransitionToGame();
				}
			}
		}

		private void FindStateAfterCutscene()
		{	
			// Prompting sets ChoseToLoginToGPG before the player answers and disables colliders
			// while the prompt is up; declining the dialog later clears the flag and re-enables
			// them.
			if (ShouldPromptConnection())
			{
				SystemState.Instance.ChoseToLoginToGPG = true;
				internalState = MainMenuState.Connecting;
				MessageBus.Instance.PublishMessage(new ColliderEnableMessage(false));
				SummonOverlayHelper(connectToGPGOverlay);
			}
			else
			{
				// Not prompting clears the stored choice, so a later ShouldPromptConnection will
				// not prompt on that choice alone.
				SystemState.Instance.ChoseToLoginToGPG = false;
				internalState = MainMenuState.Normal;
				waitingForConnection = false;
			}
		}
		
		private bool ShouldPromptConnection()
		{
			// On a device it prompts if this is the first time playing, or if sign-in was chosen
			// before but the service is not CONNECTED; in the editor only promptConnectionInEditor
			// counts; never while PersistentGameServices.IsConnected. Example: device, not first
			// time, ChoseToLoginToGPG true, state not CONNECTED, not connected gives true.
			bool wasFirst = SystemState.Instance.IsFirstTimePlaying;
			bool choseSignIn = SystemState.Instance.ChoseToLoginToGPG && !(SA_Singleton<UM_GameServiceManager>.Instance.ConnectionSate == UM_ConnectionState.CONNECTED);
			bool chosePrompt = wasFirst || choseSignIn;
			
			bool promptOnDevice = chosePrompt && !Application.isEditor;
			bool promptInEditor = Application.isEditor && promptConnectionInEditor;
			return (promptOnDevice || promptInEditor) && !PersistentGameServices.IsConnected;
		}
		
		private void SummonConnectionResultOverlay(bool success)
		{
			// The outcome is pushed into the freshly summoned overlay's
			// MainMenuConnectionResultOverlay component.
			GameObject go = SummonOverlayHelper(connectionResultOverlay);
			MainMenuConnectionResultOverlay overlay = go.GetComponent<MainMenuConnectionResultOverlay>();
			overlay.SetResult(success);
		}
		
		private void AttemptGPGConnection()
		{
			// In the editor the outcome is faked and reported at once; on a device both service
			// events are subscribed before Connect is called, so a callback raised during the call
			// is still caught.
			if (Application.isEditor)
			{
				cachedConnectionResult = fakeSuccessInEditor;
				QueueDisplayResult(fakeSuccessInEditor);
			}
			else
			{
				UM_GameServiceManager.OnPlayerConnected += this.OnPlayerConnected;
				UM_GameServiceManager.OnPlayerDisconnected += this.OnPlayerDisconnected;
				PersistentGameServices.Instance.Connect();
			}
		}
		
		private void OnPlayerConnected()
		{
			// Whichever callback comes first removes both handlers, so one attempt yields a single
			// result.
			UM_GameServiceManager.OnPlayerConnected -= this.OnPlayerConnected;
			UM_GameServiceManager.OnPlayerDisconnected -= this.OnPlayerDisconnected;
			
			cachedConnectionResult = true;
			QueueDisplayResult(true);
			
			// The flag is cleared before opening, so the leaderboards open once per button-started
			// attempt.
			if (openLeaderboardsOnConnect)
			{
				openLeaderboardsOnConnect = false;
				SA_Singleton<UM_GameServiceManager>.Instance.ShowLeaderBoardsUI();
			}
		}
		
		private void OnPlayerDisconnected()
		{
			UM_GameServiceManager.OnPlayerConnected -= this.OnPlayerConnected;
			UM_GameServiceManager.OnPlayerDisconnected -= this.OnPlayerDisconnected;
			
			cachedConnectionResult = false;
			QueueDisplayResult(false);
		}
		
		private void QueueDisplayResult(bool success)
		{
			// Only publishes the result; nothing here moves the connecting overlay out, and when
			// its exit finishes the result overlay is summoned with cachedConnectionResult.
			MessageBus.Instance.PublishMessage(new ConnectionStateMessage(success));
		}
		
		private void SummonLoadSaveGamesOverlay()
		{
			SummonOverlayHelper(loadSaveGamesOverlay);
		}
	}
}
