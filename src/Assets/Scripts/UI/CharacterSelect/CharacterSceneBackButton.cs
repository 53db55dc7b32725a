/*
 * Handles the back button on character select. It plays a click and, when returnCurrentScene is
 * set, records character select as the store's back scene. It then points the transition object at
 * the configured scene, activates it, fades the background music over 0.85 and publishes a message
 * with colliders disabled.
 */
using Assets.Scripts.SoundEffects;
using Assets.Utilities.MessageBus;
using UnityEngine;

namespace Assets.Scripts.UI.CharacterSelect
{
    public class CharacterSceneBackButton : MonoBehaviour
    {
        [SerializeField] SelectionCharacterTransItionComplete selectionCharacterTransItionComplete;
        [SerializeField] ScenesType.Scenes willLoadScene;
        [SerializeField] bool returnCurrentScene;

        protected void OnClick()
        {
            CharacterSelectSoundEffects.Instance.PlayButtonClick();
            if (returnCurrentScene)
            {
                StoreTransitionComplete.SetBackScene(ScenesType.Scenes.CharacterSelect);
            }
            // The target scene is set before the object is activated.
            selectionCharacterTransItionComplete.SetBackScene(willLoadScene);
            selectionCharacterTransItionComplete.gameObject.SetActive(true);
            AudioHelper.Instance.FadeOutBackgroundMusic(0.85f);  
            
            MessageBus.Instance.PublishMessage(new ColliderEnableMessage(false));
        }
    }
}
