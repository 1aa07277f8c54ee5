/*
 * Plays the assigned clip while background music is enabled and stops it when disabled, checking
 * every frame.
 */
using UnityEngine;

public class MusicBox : MonoBehaviour {
  public AudioClip clip;
  public AudioSource source;

  void Start() {
    source.clip = clip;
  }

  void Update() {
    if (!source.isPlaying && Settings.current.backgroundMusic) {
      source.Play();
    } else if (source.isPlaying && !Settings.current.backgroundMusic) {
      source.Stop();
    }
  }
}
