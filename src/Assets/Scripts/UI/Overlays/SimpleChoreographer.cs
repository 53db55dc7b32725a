/*
 * Summons an overlay by cloning its prefab's GameObject under a container at a configured local
 * position and starting its entrance transition at once. SummonOverlay simply passes to the static
 * InstantiateOverlay, so other code can reuse the same steps.
 */
namespace Assets.Scripts.UI.Overlays
{
    using UnityEngine;

    public abstract class SimpleChoreographer : ChoreographerBase
    {
        public static GameObject InstantiateOverlay(OverlayInformation info, GameObject container)
        {
            GameObject go = Instantiate(info.OverlayPrefab.gameObject);
            // The parent is set before localPosition, so info.Location is measured from the
            // container.
            go.transform.parent = container.transform;
            go.transform.localPosition = info.Location;
            OverlayBase overlay = go.GetComponent<OverlayBase>();
            overlay.TransitionIn();
            return go;
        }

        public override GameObject SummonOverlay(OverlayInformation info, GameObject container)
        {
            return InstantiateOverlay(info, container);
        }
    }
}
