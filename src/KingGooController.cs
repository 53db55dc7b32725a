using UnityEngine;

/// <summary>
/// King Goo's part in the intro cutscene: he fires lightning at Alex, shown by the lightning
/// object, until told to stop.
/// </summary>
public class KingGooController : MonoBehaviour {
    [SerializeField]
    private GameObject lightning;

    public void StartFiringLightning() {
        lightning.SetActive(true);
    }

    public void StopFiringLightning() {
        lightning.SetActive(false);
    }
}
