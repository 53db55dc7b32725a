/*
 * Two-sprite on/off indicator: every state change stores the flag and activates exactly one of
 * onSprite and offSprite.
 */
namespace Assets.Scripts.UI.Widgets
{
    using UnityEngine;

    public class Diode : MonoBehaviour
    {
        [SerializeField]
        private GameObject onSprite = null;

        [SerializeField]
        private GameObject offSprite = null;

        private bool state;

        public bool State{ get { return this.state; } }

        // Use this for initialization
        private void Start()
        {
            // Applies the starting state so the sprites match from the first frame. It is false
            // unless TurnOn or TurnOff was called before Start.
            this.ChangeState(this.state);
        }

        public void TurnOn()
        {
            this.ChangeState(true);
        }

        public void TurnOff()
        {
            this.ChangeState(false);
        }

        private void ChangeState(bool isOn)
        {
            this.state = isOn;
            this.onSprite.SetActive(isOn);
            this.offSprite.SetActive(!isOn);
        }
    }
}
