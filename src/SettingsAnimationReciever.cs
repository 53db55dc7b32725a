/*
 * Destroys its whole GameObject when OnExitComplete is invoked on it.
 */
using UnityEngine;

public class SettingsAnimationReciever : MonoBehaviour
{
    void OnExitComplete()
    {
        Destroy(gameObject);
    }
}
