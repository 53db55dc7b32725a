/*
 * A pooled popup that shows text by playing its "Display" animation and gives its GameObject back
 * to GameObjectManager when returned.
 */
using GarnoLin.Infinity.InGame.Utilities;
using UnityEngine;

namespace Assets.Scripts.Game
{
    [RequireComponent(typeof(Animation))]
    public class GamePopup : DynamicObjectBase
    {
        private const string ClipName = "Display";

        [SerializeField]
        private tk2dTextMesh display;

        private Animation anim;

        private void Awake()
        {
            anim = GetComponent<Animation>();
        }

        public void SetDisplay(string text)
        {
            display.text = text;
        }

        public override void Initiate()
        {
            // Rewinding first makes a reused popup replay the clip from the beginning.
            anim.Rewind();
            anim.Play(ClipName);
        }

        public override void Return()
        {
            StopAllCoroutines();
            anim.Stop();
            // The animation is stopped before the object goes back to the manager.
            GameObjectManager.Instance.Return(gameObject);
        }
    }
}
