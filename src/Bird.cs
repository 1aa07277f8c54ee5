using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A tappable bird that carries an item sprite. It hides itself once it has no item.
/// </summary>
public class Bird : MonoBehaviour {
    public Transform bird;
    public Transform holder;
    public SpriteRenderer spriteRenderer;
    public Marker marker;
    public Animator animator;

    private Item item;

    public event System.EventHandler<Bird> onTap;

    public void Init(bool mark, Item item) {
        marker.IsActive = mark;
        spriteRenderer.sprite = item.sprite;
        gameObject.SetActiveUI(true);
        this.item = item;
    }

    public void Update() {
        if(item == null) {
            gameObject.SetActiveUI(false);
        }
    }

    public void OnTap() {
        // Listeners are told once, before the click animation starts. The object is destroyed two
        // seconds later so the animation can finish.
        if(onTap != null) {
            onTap(this, this);
            onTap = null;
        }
        animator.SetTrigger("Click");
        Destroy(gameObject, 2);
    }
}
