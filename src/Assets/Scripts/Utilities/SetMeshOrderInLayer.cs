/*
 * Applies an inspector-set sorting order to the MeshRenderer in Start, using the renderer cached
 * in Awake.
 */
using UnityEngine;

namespace Assets.Scripts.Utilities
{
    [RequireComponent(typeof(MeshRenderer))]
    public class SetMeshOrderInLayer : MonoBehaviour
    {
        private MeshRenderer renderer;
        [SerializeField] private int orderInLayer;

        void Awake()
        {
            this.renderer = this.GetComponent<MeshRenderer>();
        }

        void Start()
        {
            this.renderer.sortingOrder = this.orderInLayer;
        }
    }
}
