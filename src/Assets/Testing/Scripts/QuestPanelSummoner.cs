/*
 * On a button press, shows the claim overlay if the scene's quest manager reports completion,
 * otherwise the info overlay. It then transitions that overlay in and publishes a collider message
 * with false.
 */
using Assets.Scripts.UI.Overlays;
using UnityEngine;
using MessageBus = Assets.Utilities.MessageBus;

namespace Assets.Testing.Scripts
{
    public class QuestPanelSummoner : MonoBehaviour
    {
        [SerializeField]
        private GameObject questPanelPrefab;
        [SerializeField]
        private GameObject questClaimPrefab;

        private Assets.Scripts.UI.Quests.QuestManagerBase manager;

        void Awake()
        {
            // Takes the first QuestManagerBase found in the scene at Awake. The reference is never
            // refreshed afterwards.
            manager = GameObject.FindObjectOfType<Assets.Scripts.UI.Quests.QuestManagerBase>();
        }

        public void QuestButtonPressed()
        {
            IOverlay overlay = null;
            // Completion is read fresh on every press, so the choice of panel follows the
            // manager's current state.
            if (manager.IsQuestComplete)
            {          
                var go = GameObject.Instantiate(questClaimPrefab);
                overlay = go.GetComponent<QuestClaimOverlay>();
            }
            else
            {                
                var go = GameObject.Instantiate(questPanelPrefab);
                // Only the info overlay is parented under this object. The claim overlay is left
                // at the scene root.
                go.transform.parent = this.gameObject.transform;
                overlay = go.GetComponent<QuestInfoOverlay>();                
            }
            overlay.TransitionIn();
            // Sent after TransitionIn, passing false to the ColliderEnableMessage.
            MessageBus.MessageBus.Instance.PublishMessage(new MessageBus.ColliderEnableMessage(false));
        }
    }
}
