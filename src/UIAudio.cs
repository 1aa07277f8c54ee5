using UnityEngine;
using UnityEngine.UI;

 
/// <summary>
/// Audio for UI (like buttons) that can be greyed out so you don't
/// have to write if statements everywhere...
/// </summary>
[AddComponentMenu("Audio/UIAudio")]
 
public class UIAudio : MonoBehaviour 
{ 
    public AudioClip clip; 
    public bool muted; 
      
    /// <summary>
    /// The sound is hooked once here, and a Button takes precedence over a Toggle. muted is read at
    /// click time, so it can change later.
    /// </summary>
    void Awake() 
    { 
        Button button = GetComponent<Button>(); 
        Toggle toggle = GetComponent<Toggle>(); 
        if (button != null) { 
            button.onClick.AddListener(() => {
                if (!muted) {
                    AudioController.current.PlayButtonClick(this);
                }
            }); 
        } else if(toggle != null) { 
            toggle.onValueChanged.AddListener((x) => {
                if (!muted) {
                    AudioController.current.PlayToggleClick(this, x);
                }
            }); 
        }
    } 
}
