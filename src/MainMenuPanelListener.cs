/*
 * Opens the settings and quest panels on the main menu in response to bus messages, instantiating
 * a prefab for each request. Only opening requests are handled: a settings or quest message with a
 * false flag does nothing here. The quest route chooses between a claim overlay and an info panel
 * from the quest manager's state, starts its transition and blocks menu colliders.
 */
using UnityEngine;
using Assets.Scripts.Online;
using Assets.Scripts.UI.MainMenu;
using Assets.Utilities;
using Assets.Utilities.MessageBus;
using GarnoLin.Infinity.Utilities;



public class MainMenuPanelListener : MonoBehaviour {
    [SerializeField]
    private GameObject settingsPanelPrefab;

    [SerializeField]
    private GameObject questPanelPrefab;

    [SerializeField]
    private GameObject questClaimPrefab;

    [SerializeField]
    private GameObject menuRoot;

    private Assets.Scripts.UI.Quests.QuestManagerBase questManager;

    /// <summary>
    /// Looked up in Awake, before Start subscribes, so it is set by the time a quest message can
    /// arrive.
    /// </summary>
    private void Awake() {
        questManager = FindObjectOfType<Assets.Scripts.UI.Quests.QuestManagerBase>();
    }

    private void Start() {
        MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
    }

    private void OnDestroy() {
        MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
    }

    private void ProcessSystemEvents(Message msg) {
        if (msg is MainMenuSettingsMessage) {
            MainMenuSettingsMessage settingsMsg = msg as MainMenuSettingsMessage;
            
            if (settingsMsg.EnteringSettings) {
                TransitionToSettingsMenu();
            }
        } else if (msg is QuestMenuMessage) {
            QuestMenuMessage questMsg = msg as QuestMenuMessage;

            if (questMsg.Show) {
                TransitionToQuestMenu();
            }
        }
    }

    private void TransitionToSettingsMenu() {
        GameObject go = Instantiate(settingsPanelPrefab);
        go.transform.parent = menuRoot.transform;
        go.transform.localPosition = new Vector3(0, -1.92f, -2.05f);

        Animation panelAnimation = go.GetComponent<Animation>();

        Assets.Scripts.SoundEffects.MainMenuSoundEffects.Instance.PlayPanelEffect();
        panelAnimation.Play("SettingsEntrance");
    }

    private void TransitionToQuestMenu() {
        IOverlay questOverlay = null;

        // The claim overlay shows only when today's quest is complete and not yet claimed; unlike
        // the info panel, it is not parented under menuRoot.
        if (questManager.IsQuestComplete && !questManager.HasClaimedToday) {
            GameObject questClaim = Instantiate(questClaimPrefab);
            questOverlay = questClaim.GetComponent<Assets.Scripts.UI.Overlays.QuestClaimOverlay>();
        } else {
            GameObject go = Instantiate(questPanelPrefab);
            go.transform.parent = menuRoot.transform;
            go.transform.localPosition = new Vector3(0, -1.92f, -2.05f);
            questOverlay = go.GetComponent<Assets.Scripts.UI.Overlays.QuestInfoOverlay>();            
        }

        // Each prefab must carry the matching overlay component, since the result is used without
        // a null check.
        questOverlay.TransitionIn();

        MessageBus.Instance.PublishMessage(new ColliderEnableMessage(false));
    }
}
