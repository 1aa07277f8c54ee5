using UnityEngine;

/// <summary>
/// Singleton that plays the UI's and the toasts' sounds once each on its audio source.
/// </summary>
public class AudioController : MonoBehaviour {
    public static AudioController current;

    public AudioSource source;

    void Awake() {
        current = this;
    }

    public void Play(AudioClip clip) {
        source.PlayOneShot(clip);
    }

    public void PlayButtonClick(UIAudio uiAudio) {
        Play(uiAudio.clip);
    }

    public void PlayToggleClick(UIAudio uiAudio, bool isOn) {
        Play(uiAudio.clip);
    }
}
