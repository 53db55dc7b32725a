/*
 * Component with no members; it adds only its presence to a GameObject.
 */
using UnityEngine;

namespace Assets.Scripts.Utilities
{
    public class MiniGameListener : MonoBehaviour
    {
    }
}
