/*
 * Pairs an overlay prefab with the position to place it at.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.UI.Overlays
{
    [Serializable]
    public struct OverlayInformation
    {
        public OverlayBase OverlayPrefab;
        public Vector3 Location;
    }
}
