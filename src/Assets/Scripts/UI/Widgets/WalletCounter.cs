/*
 * Shows the player's banked coin count, read only when the object is enabled, so the text does not
 * change while it stays active.
 */
using UnityEngine;
using Assets.Scripts.UI.Widgets;
using GarnoLin.Infinity.Utilities;

namespace Assets.Scripts.UI.Widgets
{
    public class WalletCounter : MonoBehaviour 
    {
        [SerializeField]
        private tk2dTextMesh display;

        // Updates the counter whenever this object is reenabled (it is a very cheap process)
        void OnEnable()
        {
            this.display.text = PlayerState.Instance.CoinsInBank.ToString();
        }
    }
}
