/*
 * Lays out a primary and an optional secondary fill image across this element's width from
 * fractions clamped to 0..1. The setters clamp and redraw at once. In play mode only Start and the
 * setters redraw, while edit mode redraws every frame.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class ProgressBar : MonoBehaviour 
{
	public Image frame;
	public Image primaryBar;
	public Image secondaryBar;
	
	[Range(0, 1)]
	[SerializeField]
	float value;
	[Range(0, 1)]
	[SerializeField]
	float secondaryValue;
	[Range(0, 1)]
	[SerializeField]
	float alignment;	// 0 = left, 1 = right
	
	public float Value
	{
		get
		{
			return value;
		}
		set
		{
			// Clamps before storing, so 1.4 becomes 1 and -0.2 becomes 0.
			this.value = Mathf.Min(Mathf.Max(value, 0f), 1f);
			UpdateBar();
		}
	}

	public float SecondaryValue
	{
		get
		{
			return secondaryValue;
		}
		set
		{
			secondaryValue = Mathf.Min(Mathf.Max(value, 0f), 1f);
			UpdateBar();
		}
	}
	
	public float Aligmnet
	{
		get
		{
			return alignment;
		}
		set
		{
			alignment = Mathf.Min(Mathf.Max(value, 0f), 1f);
			UpdateBar();
		}
	}

	void Start()
	{
		UpdateBar();
	}
	
	void Update()
	{
		// Inspector edits write the fields directly, bypassing the setters.
		if (!Application.isPlaying)
			UpdateBar();
	}

	public void UpdateBar()
	{
		RectTransform bgrt = GetComponent<RectTransform>();
		float width = bgrt.rect.width;
		
		if (primaryBar != null)
		{
			RectTransform primaryBarrt = primaryBar.GetComponent<RectTransform>();
			// With width 200, value 0.75, secondaryValue 0.25 and alignment 0, offsetMin.x is 50
			// and sizeDelta.x is -100.
			primaryBarrt.offsetMin = new Vector2(secondaryValue * width * (1 - alignment) + alignment * width * (1 - value), primaryBarrt.offsetMin.y);
			primaryBarrt.sizeDelta = new Vector2((value - secondaryValue - 1) * width, primaryBarrt.sizeDelta.y);
			
			// The secondary bar is laid out only when a primary bar is assigned.
			if (secondaryBar != null)
			{
				RectTransform secondaryBarrt = secondaryBar.GetComponent<RectTransform>();
				// Secondary fill starts at the left, or ends at the right edge with alignment 1.
				secondaryBarrt.offsetMin = new Vector2(alignment * width * (1 - secondaryValue), secondaryBarrt.offsetMin.y);
				secondaryBarrt.sizeDelta = new Vector2((secondaryValue - 1) * width, secondaryBarrt.sizeDelta.y);
			}
		}
		
	}

}
