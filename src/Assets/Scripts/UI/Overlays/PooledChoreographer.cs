namespace Assets.Scripts.UI.Overlays
{
    using GarnoLin.Infinity.InGame.Utilities;
    using UnityEngine;

    /// <summary>
    /// Base class for Overlay controllers that utilize pooling.
    /// </summary>
    public abstract class PooledChoreographer : ChoreographerBase
    {
        #region Public Methods
        /// <summary>
        /// Grabs the specified overlay from the pool and displays it.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="container"></param>
        /// <returns></returns>
        public static GameObject GetOverlay(OverlayInformation info, GameObject container)
        {
            string name = info.OverlayPrefab.name;
            Transform parent = container.transform;

            GameObject go = GameObjectManager.Instance.Get(name, parent);
            go.transform.localPosition = info.Location;

            OverlayBase overlay = go.GetComponent<OverlayBase>();
            overlay.Initiate();
            overlay.TransitionIn();

            return go;
        }

        /// <summary>
        /// Uses the GameObjectManager to summon overlays.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="container"></param>
        /// <returns></returns>
        public override GameObject SummonOverlay(OverlayInformation info, GameObject container)
        {
            return PooledChoreographer.GetOverlay(info, container);
        }
        #endregion
    }
}
