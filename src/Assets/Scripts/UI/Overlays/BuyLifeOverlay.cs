/*
 * A continue dialog that only tags itself as the BuyLife overlay after base setup.
 */
using UnityEngine;

namespace Assets.Scripts.UI.Overlays
{
	public class BuyLifeOverlay : ContinueDialogBase
	{
		protected override void Awake() {
			base.Awake();
			TypeOfOverlay = OverlayType.BuyLife;
		}
	}
}
