/*
 * Fills a progress bar and tints an image between the empty and full colors by a value from 0 to
 * 1. It also runs in the editor, where Update pushes the inspector value each frame and resets the
 * secondary value.
 */
using UnityEngine;

[ExecuteInEditMode]
public class HealthBar : MonoBehaviour {
    public ProgressBar progressBar;
    public UnityEngine.UI.Image progressImage;

    public Color colorFull = Color.green;
    public Color colorEmpty = Color.red;

    [Range(0, 1)]
    public float value = 0.5f;

    public float Value {
        get => value;
        set {
            this.value = value;
            UpdateBar();
        }
    }

    void Start() {
        UpdateBar();
    }

    void Update() {
        if (Application.isPlaying)
            return;

        if (progressBar != null) {
            progressBar.Value = value;
            progressBar.SecondaryValue = 0;
        }
        UpdateBar();
    }

    public void UpdateBar() {
        if (progressBar != null) {
            progressBar.Value = value;
        }
        if (progressImage != null) {
            // A value of 0.5 gives the colour halfway between colorEmpty and colorFull.
            progressImage.color = Color.Lerp(colorEmpty, colorFull, value);
        }
    }
}
