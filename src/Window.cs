/*
 * A container window: Show moves a content RectTransform into it, sets the title, registers with
 * the camera controller and activates it. Close raises OnClose, unregisters and destroys it.
 * Cancel closes it only when the close button is visible.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Window : MonoBehaviour {

	public TextMeshProUGUI lblTitle;
	public RectTransform content;
	public Button cmdClose;

	public event EventHandler<Window> OnClose;

	/// <summary>
	/// Whether the window can be cancelled is tied to whether the close button is shown.
	/// </summary>
	public bool Cancelable {
		get { return this.cmdClose.gameObject.activeSelf; }
		set { this.cmdClose.gameObject.SetActiveUI(value); }
	}
	public void Show(string title, RectTransform content) {
		// Old content is destroyed first so the window holds only the new content.
		this.content.DestroyChildren();
		// Passing false keeps the content's local layout instead of its world position.
		content.SetParent(this.content, false);
		this.lblTitle.text = title;
		CameraController.current.AddWindow(this);
		this.gameObject.SetActiveUI(true);
		this.gameObject.SetActiveUI(true);
	}

	private void Awake() {
		// Windows start hidden until Show activates them.
		this.gameObject.SetActiveUI(false);
	}

	public void Close() {
		// OnClose is raised before the window is destroyed.
		OnClose?.Invoke(this, this);
		CameraController.current.RemoveWindow(this);
		GameObject.Destroy(this.gameObject);
	}

	public bool Cancel() {
		if(this.Cancelable) {
			this.Close();
			return true;
		}
		return false;
	}

}
