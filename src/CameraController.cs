/*
 * Drives the orthographic camera for the active view spot. It fits the camera width to the view's
 * bounds and scrolls vertically by touch drag, mouse wheel and decaying inertia. It clamps the
 * stored view y so the camera stays inside the bounds. It also tracks open windows: while any is
 * open, scrolling stops, Escape cancels the topmost one, and pausing the app cancels them all.
 * With no window open, Escape shows a leave-app dialog.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CameraController : MonoBehaviour, IPointerDownHandler  {
    public static CameraController current;

    public Window dialogWindowPrefab;
    public RectTransform leaveAppContent;

    public Game game;    

    public ViewSpot defaultView;
    public Camera cam;
    public float swipeThreshold = 0.02f;
    public float scrollSpeed = 1f;

    private List<Window> openWindows = new List<Window>();

    private float touchDownPositionY, touchUpPositionY;

    private bool touched = false;

    private float ySpeed = 0;

    private float firstY;

    private float lastY;

    /// <summary>
    /// Falls back to defaultView before Start has fetched the controller, or when no view is
    /// current.
    /// </summary>
    private ViewSpot View {
        get {
            if(viewController != null && viewController.Current != null) {
                return viewController.Current;
            }
            return defaultView;
        }
    }

    private BoxCollider2D lastBounds;

    private void Awake() {
        current = this;
        // Keeps the screen awake and caps the frame rate at 60.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Application.targetFrameRate = 60;
        openWindows.Clear();
    }

    private ViewSpotController viewController;

    public void Start() {
        viewController = game.ViewSpotController;
        LimitPosition();
    }

    public bool CanSwitchBack {
        get {
            return viewController.Current != game.view;
        }
    }

    public void Reset() {
        LimitPosition();
    }

    public void AddWindow(Window window) {
        openWindows.Add(window);
    }

    public void RemoveWindow(Window window) {
        openWindows.Remove(window);
    }

    void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            if (openWindows.Count > 0) {
                CancelTopWindow();
            } else {
                var w = Instantiate<Window>(dialogWindowPrefab);
                w.Show("Leave app", Instantiate<RectTransform>(leaveAppContent));
            }
            
        }
        // While a window is open, inertia is dropped so scrolling does not resume once the window
        // closes.
        if (openWindows.Count == 0) {
            UpdateScrolling();
        } else {
            ySpeed = 0;
        }
    }

    void UpdateScrolling() {
        // On the first frame of a touch, touchDownPositionY is stored as a fraction of screen
        // height; firstY is in pixels and is set only in the Began phase.
        if (Input.touchCount > 0 && !touched) {
            touched = true;
            Touch touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Began) {
                firstY = touch.position.y;
            }
            touchDownPositionY = touch.position.y / Screen.height;
            ySpeed = 0;
        }
        float yDelta = 0;
        if (Input.touchCount > 0) {
            yDelta = Mathf.Abs(touchDownPositionY - Input.GetTouch(0).position.y / Screen.height);
        } else {
            yDelta = 0;
            touched = false;
        }

        float yMove = 0;

        // A drag counts only after the finger has moved more than swipeThreshold of the screen
        // height (2% by default). Pixels become world units through the visible height 2 *
        // orthographicSize: with size 5 on a 1000-pixel screen, a 100-pixel drag moves the view 1
        // unit, opposite to the finger.
        if (Input.touchCount > 0 && yDelta > swipeThreshold) {
            float height = Camera.main.orthographicSize;
            Vector2 delta = Input.GetTouch(0).deltaPosition;
            yMove += -delta.y * 2.0f * height / Screen.height;
        }

        float yScroll = scrollSpeed * Input.GetAxis("Mouse ScrollWheel");
        if(yScroll != 0) {
            yMove += yScroll;
        }

        // Without input, inertia continues at 90% of last frame's speed, so it shrinks by 10% each
        // frame.
        if (yMove == 0) {
            yMove = 0.9f * ySpeed * Time.deltaTime;
        }
        
        View.y += yMove;
        LimitPosition();
        ySpeed = yMove / Time.deltaTime;
        if(yScroll != 0) {
            // avoid bouncing back
            ySpeed = 0;
        }

        if(Input.touchCount > 0) {
            // A drag more than 100 pixels from where the touch began ends the hover on any
            // selected button and clears the selection.
            if (Mathf.Abs(Input.GetTouch(0).position.y - firstY) > 100) {
                var currentSelectedGameObject = EventSystem.current.currentSelectedGameObject;
                if(currentSelectedGameObject != null && currentSelectedGameObject.GetComponent<Button>() != null) {
                    var button = currentSelectedGameObject.GetComponent<Button>();
                    button.OnPointerExit(null);
                    EventSystem.current.SetSelectedGameObject(null);

                }
            }
        }     
    }

    public void OnApplicationPause(bool pause) {
        if (pause) {
            CancelAllWindows();
        }
    }

    /// <summary>
    /// When Cancel reports the window closed, the index steps back so the window that moved into
    /// this slot is not skipped; this relies on a closed window having left openWindows.
    /// </summary>
    public void CancelAllWindows() {
        for (int i = 0; i < openWindows.Count; i++) {
            var w = openWindows[i];
            bool windowClosed = w.Cancel();
            if (windowClosed) {
                // lazily removed window
                i--;
            }
        }
    }

    public void CancelTopWindow() {
        if (openWindows.Count > 0) {
            openWindows[openWindows.Count - 1].Cancel();
        }
    }

    public void OnPointerDown(PointerEventData eventData) {
        
    }

    /// <summary>
    /// Sets orthographicSize to half the bounds width divided by the aspect ratio, so the bounds
    /// fill the screen width, and centres the camera horizontally. Example: bounds 10 wide with
    /// aspect 0.5 give size 10 and a visible height of 20.
    /// </summary>
    private void LimitPosition() {
        var view = View;
        Bounds bounds = view.bounds.bounds;
        float width = 0.5f * (bounds.max.x - bounds.min.x) / cam.aspect;
        cam.orthographicSize = width;

        Vector3 vec = cam.transform.position;
        vec.x = (bounds.max.x + bounds.min.x) / 2;
        cam.transform.position = vec;
        float maxY = bounds.max.y;
        float minY = bounds.min.y;

        // Bounds shorter than the visible height are centred; otherwise y is clamped so the view
        // never shows past the top or bottom. The final y is written back to the view.
        if(maxY - minY < 2 * width) {
            vec.y = (maxY + minY) / 2;
        } else {
            vec.y = view.y;
            vec.y = Mathf.Min(vec.y, maxY - width);
            vec.y = Mathf.Max(vec.y, minY + width);
        }

        view.y = vec.y;
        cam.transform.position = vec;
    }

}
