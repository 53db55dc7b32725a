/*
 * Subclass of SettingsListener that declares no members of its own.
 */
using UnityEngine;

public class AudioControllerReceiver : SettingsListener {

}
