/*
 * Abstract component base that only holds a serialized transitionImage reference for subclasses to
 * use.
 */
using UnityEngine;

namespace Assets.Scripts.UI
{
    public abstract class SceneTransitioner : MonoBehaviour
    {
        [SerializeField]
        protected GameObject transitionImage;
    }
}
