/*
 * Abstract base for overlay choreographers: subclasses implement SummonOverlay, and
 * SummonOverlayHelper calls it with the serialized uiContainer.
 */
using UnityEngine;

namespace Assets.Scripts.UI.Overlays
{
	public abstract class ChoreographerBase : MonoBehaviour
	{
		[SerializeField]
		protected GameObject uiContainer;

		public abstract GameObject SummonOverlay(OverlayInformation info, GameObject container);

		protected virtual GameObject SummonOverlayHelper(OverlayInformation info)
		{
			return SummonOverlay(info, uiContainer);
		}
	}
}
