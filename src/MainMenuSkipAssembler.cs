/*
 * Builds the main menu at once after a cutscene skip. On CutsceneSkipFadeCompleteMessage it
 * instantiates the title, button panel and settings button under its own transform and waits one
 * second. It then publishes MainMenuAssembledMessage, which CutsceneWindow uses to fade out and
 * remove itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Assets.Utilities.MessageBus;
using Assets.Utilities;

/// <summary>
/// When the player skips the elaborate main menu, constructs the menu.
/// </summary>
public class MainMenuSkipAssembler : MonoBehaviour {
    [SerializeField]
    private GameObject titlePrefab;

    [SerializeField]
    private GameObject buttonsPrefab;

    [SerializeField]
    private GameObject settingsButtonPrefab;

    private Transform menuRoot;

    private void Start() {
        menuRoot = gameObject.transform;

        MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, ProcessCutsceneSystemEvents);
    }

    private void OnDestroy() {
        MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, ProcessCutsceneSystemEvents);
    }

    private void ProcessCutsceneSystemEvents(Message msg) {
        if (msg is CutsceneSkipFadeCompleteMessage) {
            StartCoroutine(AssembleMainMenu());
        }
    }

    private IEnumerator AssembleMainMenu() {
        GameObject titleGo = Instantiate(titlePrefab);
        titleGo.transform.parent = menuRoot;
        // The title and panel get world positions after parenting, while the settings button sits
        // at its parent's local origin.
        titleGo.transform.position = new Vector3(0f, 2.94f, 0f);

        GameObject panelGo = Instantiate(buttonsPrefab);
        panelGo.transform.parent = menuRoot;
        panelGo.transform.position = Vector3.zero;

        GameObject settingsGo = Instantiate(settingsButtonPrefab);
        settingsGo.transform.parent = menuRoot;
        settingsGo.transform.localPosition = Vector3.zero;

        // The assembled message is held back one second after the objects are created.
        yield return new WaitForSeconds(1f);

        MessageBus.Instance.PublishMessage(new MainMenuAssembledMessage());
    }
}
