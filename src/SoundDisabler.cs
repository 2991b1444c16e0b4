/*
 * Each frame, pauses and mutes the global audio listener while Options.SoundOn is false, and
 * otherwise restores it at full volume.
 */
using UnityEngine;

public class SoundDisabler : MonoBehaviour {

    void Update()
    {
        if (Options.SoundOn)
        {
            AudioListener.pause = false;
            AudioListener.volume = 1;
        }
        if (!Options.SoundOn)
        {
            AudioListener.pause = true;
            AudioListener.volume = 0;
        }
    }
    
}
