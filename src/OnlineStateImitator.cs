/*
 * Copies a toggle button's IsOn into an IAP purchase button's IsOnline at Start and whenever
 * UpdateTarget is called.
 */
using Assets.Scripts.UI.Store;
using UnityEngine;

public class OnlineStateImitator : MonoBehaviour {
    [SerializeField]
    private tk2dUIToggleButton referenceButton;

    [SerializeField]
    private IAPPurchaseButton testSubject;

    private void Start()
    {
        // Syncs once at Start, so the subject matches the toggle's initial state.
        UpdateTarget();
    }

    public void UpdateTarget()
    {
        testSubject.IsOnline = referenceButton.IsOn;
    }
}
