/*
 * Shows the short pop-up messages of a run, such as the flea's power-down, with pooled GamePopup
 * objects: each pop-up is taken from the pool at the given position, shows its localized text
 * while its Display animation plays, and goes back to the pool when the animation has finished.
 */
using System.Collections;
using GarnoLin.Infinity.InGame.Utilities;
using Lean;
using UnityEngine;

namespace Assets.Scripts.Game
{
    public class PopupController : MonoBehaviour
    {
        public static PopupController Instance { get; private set; }

        [SerializeField]
        private GamePopup popupTemplate;

        private void Awake()
        {
            Instance = this;
        }

        private void Start()
        {
            GameObjectManager.Instance.Register(popupTemplate.gameObject, 5, 1);
        }

        public void CreatePowerDownMessage(Vector3 position)
        {
            CreatePopup(position, DynamicTranslator.GetLocalizedText("PowerDown", "Power Down!"));
        }

        private void CreatePopup(Vector3 position, string text)
        {
            var popup = GameObjectManager.Instance.Get(popupTemplate.gameObject.name, transform).GetComponent<GamePopup>();
            popup.transform.position = position;
            popup.SetDisplay(text);
            popup.Initiate();
            StartCoroutine(ReturnWhenShown(popup));
        }

        private IEnumerator ReturnWhenShown(GamePopup popup)
        {
            yield return Helpers.WaitOnAnimation(popup.GetComponent<Animation>(), () => false);
            popup.Return();
        }
    }
}
