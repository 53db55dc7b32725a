/*
 * Lets a click skip the intro cutscene. The first click runs the AlphaFade and, after its fade
 * time, publishes CutsceneSkipFadeCompleteMessage. When MainMenuAssembledMessage arrives, the
 * window fades the other way and destroys its own game object.
 */
using UnityEngine;
using System.Collections;
using Assets.Utilities.MessageBus;
using Assets.Utilities;
using System.Collections.Generic;

/// <summary>
/// The script which controls the interactable window during the intro cutscene, allowing the user
/// to skip the cutscene.
/// </summary>
[RequireComponent(typeof(AlphaFade))]
public class CutsceneWindow : MonoBehaviour {
    private AlphaFade fadeReference;

    /// <summary>
    /// Guards OnClick so repeated clicks start only one fade and publish only one skip message.
    /// </summary>
    private bool cutsceneSkipped = false;

    // Use this for initialization
    private void Start() {
        fadeReference = GetComponent<AlphaFade>();

        MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
    }

    private void OnDestroy() {
        MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
    }

    private void ProcessSystemEvents(Message msg) {
        if (msg is MainMenuAssembledMessage) {
            StartCoroutine(ShowOurFinishedDisplay());
        }
    }

    private IEnumerator ShowOurFinishedDisplay() {
        fadeReference.FadeOut();

        // Waiting FadeTime lets the fade finish before the object is destroyed.
        yield return new WaitForSeconds(fadeReference.FadeTime);
        Destroy(gameObject);
    }

    private void OnClick() {
        if (!cutsceneSkipped) {
            cutsceneSkipped = true;

            StartCoroutine(HideOurCurrentDisplay());
        }
    }

    private IEnumerator HideOurCurrentDisplay() {
        fadeReference.FadeIn();

        yield return new WaitForSeconds(fadeReference.FadeTime);
        MessageBus.Instance.PublishMessage(new CutsceneSkipFadeCompleteMessage());
    }
}
