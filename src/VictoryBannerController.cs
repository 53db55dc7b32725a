/*
 * Shows the victory banner when a boss dies. On a BossDeathMessage it waits bannerDelay seconds,
 * the length of the boss's death explosions, then places a copy of the banner prefab in the UI
 * container with the run's score and removes it after showTime seconds. The banner plays the
 * victory sound and asks the player to grow, which leads into the lightspeed zone transition.
 */
using System.Collections;
using Assets.Utilities.MessageBus;
using GarnoLin.Infinity.InGame;
using UnityEngine;

public class VictoryBannerController : MonoBehaviour
{
    [SerializeField]
    private VictoryBannerBehaviour bannerPrefab;
    [SerializeField]
    private GameObject uiContainer;
    [SerializeField]
    private float bannerDelay = 2.5f;
    [SerializeField]
    private float showTime = 4f;

    private bool showing;

    private void Start()
    {
        MessageBus.Instance.AddReceiver(Message.MessageType.NpcEvent, ProcessNpcEvents);
    }

    private void OnDestroy()
    {
        MessageBus.Instance.RemoveReceiver(Message.MessageType.NpcEvent, ProcessNpcEvents);
    }

    private void ProcessNpcEvents(Message msg)
    {
        // A boss hit by several bullets in its last frame reports its death more than once.
        if (msg is BossDeathMessage && !showing)
        {
            showing = true;
            StartCoroutine(ShowBanner());
        }
    }

    private IEnumerator ShowBanner()
    {
        yield return new WaitForSeconds(bannerDelay);
        var banner = Instantiate(bannerPrefab);
        banner.transform.parent = uiContainer.transform;
        banner.gameObject.SetActive(true);
        banner.SetText(GameManager.Instance.CurrentScore.ToString());
        yield return new WaitForSeconds(showTime);
        Destroy(banner.gameObject);
        showing = false;
    }
}
