using UnityEngine;
using VallezaFramework;

/// <summary>Plays the button press and unpress sounds, two AudioSource entities of its own.</summary>
public class ButtonAudioSceneComponent : SceneComponent
{
    public void PlayButtonPressAudio()
    {
        GetEntity<AudioSource>("ButtonPressAudio").Play();
    }

    public void PlayButtonUnpressAudio()
    {
        GetEntity<AudioSource>("ButtonUnpressAudio").Play();
    }
}
