/*
 * When the component wakes, it creates one child UI Image for each sprite in icons and parents it
 * under this object.
 */
using UnityEngine;
using UnityEngine.UI;

public class IconPreview : MonoBehaviour
{
    public Sprite[] icons;
    /// <summary>
    /// Holds only the last child created, so earlier icons are reachable only through the
    /// hierarchy.
    /// </summary>
    private GameObject icon;

    private void Awake()
    {
        for (int i = 0; i < icons.Length; i++)
        {
            icon = new GameObject("icon" + i);
            icon.transform.SetParent(gameObject.transform);
            icon.AddComponent<RectTransform>();
            icon.AddComponent<Image>();
            icon.GetComponent<Image>().sprite = icons[i];
        }
    }

    private void Update()
    {
    }
}
