// Plain stand-in for Unity's UI and event packages (UnityEngine.UI, UnityEngine.Events,
// UnityEngine.EventSystems), its scene manager (UnityEngine.SceneManagement) and TextMeshPro
// (TMPro): labels, images, buttons, toggles and events hold their state; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events {
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>A listener set in the scene: a method called by name on an object, kept when the object is cloned.</summary>
    [Serializable]
    public class PersistentCall {
        public Object target;
        public string methodName;
        public bool hasArgument;
        public int argument;

        internal void Invoke(object dynamicArgument, bool hasDynamic) {
            if (target == null) return;
            if (hasArgument) Engine.Call(target, methodName, argument);
            else if (hasDynamic) Engine.Call(target, methodName, dynamicArgument);
            else Engine.Call(target, methodName);
        }
    }

    [Serializable]
    public abstract class UnityEventBase {
        [SerializeField] protected List<PersistentCall> persistentCalls = new List<PersistentCall>();

        /// <summary>Adds a listener as the scene editor does: it survives Instantiate, pointing at the clone.</summary>
        public void AddPersistentListener(Object target, string methodName) =>
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName });
        public void AddPersistentListener(Object target, string methodName, int argument) =>
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, hasArgument = true, argument = argument });
    }

    [Serializable]
    public class UnityEvent : UnityEventBase {
        [NonSerialized] private List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => (listeners ??= new List<UnityAction>()).Add(call);
        public void Invoke() {
            foreach (var call in persistentCalls.ToArray()) call.Invoke(null, false);
            foreach (var listener in (listeners ?? new List<UnityAction>()).ToArray()) Engine.Guard(() => listener());
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase {
        [NonSerialized] private List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => (listeners ??= new List<UnityAction<T0>>()).Add(call);
        public void Invoke(T0 arg0) {
            foreach (var call in persistentCalls.ToArray()) call.Invoke(arg0, true);
            foreach (var listener in (listeners ?? new List<UnityAction<T0>>()).ToArray()) Engine.Guard(() => listener(arg0));
        }
    }
}

namespace UnityEngine.UI {
    public class Graphic : Behaviour {
        public Color color = Color.white;
    }

    public class Text : Graphic {
        public string text = "";
    }

    public class Image : Graphic {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Selectable : Behaviour {
        public bool interactable = true;
        /// <summary>
        /// The body is empty here, so pointer exit changes nothing, whereas Unity's Selectable uses
        /// it to update its hover state and colour transition.
        /// </summary>
        public void OnPointerExit(EventSystems.PointerEventData eventData) { }
    }

    public class Button : Selectable {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] private bool m_IsOn;
        /// <summary>A change raises onValueChanged.</summary>
        public bool isOn {
            get => m_IsOn;
            set {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}

namespace UnityEngine.EventSystems {
    public class PointerEventData { }

    public interface IPointerDownHandler {
        void OnPointerDown(PointerEventData eventData);
    }

    public class EventSystem : Behaviour {
        private static EventSystem instance;
        /// <summary>
        /// Found lazily by searching the hierarchy and cached until that object is destroyed; in
        /// Unity the EventSystem sets current itself when it is enabled.
        /// </summary>
        public static EventSystem current => instance != null ? instance : instance = Object.FindEventSystem();
        public GameObject currentSelectedGameObject { get; private set; }
        /// <summary>
        /// Only records the object here; Unity also sends deselect and select events to the old and
        /// new selection.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
    }

    /// <summary>Calls its listeners on a tap, whether or not the object's button is interactable.</summary>
    public class EventTrigger : Behaviour {
        public UnityEvent onPointerClick = new UnityEvent();
    }
}

namespace UnityEngine {
    public partial class Object {
        internal static EventSystems.EventSystem FindEventSystem() =>
            Engine.Hierarchy().Select(o => o.GetComponent<EventSystems.EventSystem>()).FirstOrDefault(e => e != null);
    }
}

namespace UnityEngine.SceneManagement {
    public struct Scene {
        public int buildIndex;
    }

    public static class SceneManager {
        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.activeScene };
        /// <summary>At the end of the frame, destroys every object not kept by DontDestroyOnLoad and builds the scene again.</summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.LoadScene(sceneBuildIndex);
    }
}

namespace TMPro {
    using UnityEngine;

    public class TMP_Text : UnityEngine.UI.Graphic {
        public string text = "";
        public float alpha { get => color.a; set => color = new Color(color.r, color.g, color.b, value); }
    }

    public class TextMeshPro : TMP_Text { }
    public class TextMeshProUGUI : TMP_Text { }
}
