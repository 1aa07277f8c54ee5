/*
 * Turns a warrior's pending damage and heal amounts into floating labels that drift and fade for
 * two seconds before being destroyed. Each frame it reads the warrior's counters and sets them
 * back to zero, so each amount is shown once. It then moves, fades or removes the labels held in
 * two parallel lists.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class WarriorDamageText : MonoBehaviour {

    private const float DURATION = 2f;
    
    public TextMeshProUGUI prefabDamage;
    public TextMeshProUGUI prefabHeal;
    public Vector3 speed;

    public WarriorUnit warrior;

    /// <summary>
    /// texts and remainingTimes are parallel, so index i in each belongs to the same label, and
    /// they must always be added to and removed from together.
    /// </summary>
    private List<TextMeshProUGUI> texts = new List<TextMeshProUGUI>();
    private List<float> remainingTimes = new List<float>();
    
    private void Start() {
        // The prefabs act as hidden templates; each clone is switched on in SpawnText.
        this.prefabDamage.gameObject.SetActiveUI(false);
        this.prefabHeal.gameObject.SetActiveUI(false);
    }

    private TextMeshProUGUI SpawnText(TextMeshProUGUI prefab, string str) {
        var text = Instantiate<TextMeshProUGUI>(prefab, this.transform);
        text.gameObject.SetActiveUI(true);
        text.text = str;
        texts.Add(text);
        remainingTimes.Add(DURATION);
        warrior.TakenDamage = 0;
        return text;
    }
    
    private void Update() {
        if(warrior.TakenDamage > 0) {
            SpawnText(prefabDamage, $"-{Unit.Abbreviate(warrior.TakenDamage)}");
            warrior.TakenDamage = 0;
        }

        if(warrior.ReceivedHeal > 0) {
            SpawnText(prefabHeal, $"{Unit.Abbreviate(warrior.ReceivedHeal)}");
            warrior.ReceivedHeal = 0;
        }

        for(var i=0; i<texts.Count; i++) {
            var text = texts[i];
            var remTime = remainingTimes[i];
            if(remTime > 0) {
                // speed is a per-second velocity, scaled by the frame time.
                text.transform.position += this.speed * Time.deltaTime;
                // Alpha falls linearly with time left: with 0.5 s remaining, 0.5/2 gives 0.25.
                text.alpha = remTime/DURATION;
                remTime -= Time.deltaTime;
                remainingTimes[i] = remTime;
            } else {
                // An expired label is destroyed and removed from both lists, and i steps back so
                // the element that shifted into slot i is not skipped.
                GameObject.Destroy(text.gameObject);
                texts.RemoveAt(i);
                remainingTimes.RemoveAt(i);
                i--;
            }
        }
    }
}
