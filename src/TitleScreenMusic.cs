/*
 * Starts the title music with a half-second cross-fade in Start and, when an ambient clip is
 * assigned, cross-fades that in as well.
 */
using UnityEngine;

public class TitleScreenMusic : MonoBehaviour {

    public AudioClip bgMusic;
    public AudioClip MainMenuAmbient;

	// Use this for initialization
	void Start () {
        AudioHelper.Instance.CrossFadeBgMusic(bgMusic, 0.5f);
        if(MainMenuAmbient != null) {
            AmbientSoundHelper.Instance.CrossFadeBgMusic(MainMenuAmbient, 0.5f);
        }
	}
	
}
