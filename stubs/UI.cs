// Stand-in for the Unity engine's UI parts: UnityEngine.Events, UnityEngine.UI, UnityEngine.EventSystems.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        [Serializable]
        class PersistentCall
        {
            [SerializeField] internal Object target;
            [SerializeField] internal string methodName;
            [SerializeField] internal object argument;
            [SerializeField] internal bool hasArgument;
        }

        [SerializeField] List<PersistentCall> m_PersistentCalls = new();
        readonly List<UnityAction> m_Calls = new();

        public void AddListener(UnityAction call) => m_Calls.Add(call);
        public void RemoveListener(UnityAction call) => m_Calls.Remove(call);
        public void RemoveAllListeners() => m_Calls.Clear();

        // Stand-in for the inspector's wiring (not Unity's API): a call of target's method by name.
        public void AddPersistentListener(Object target, string methodName) =>
            m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName });
        public void AddPersistentListener(Object target, string methodName, object argument) =>
            m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument, hasArgument = true });

        public void Invoke()
        {
            foreach (var p in m_PersistentCalls.ToArray())
            {
                if (!p.target) continue;
                var m = Engine.Method(p.target.GetType(), p.methodName, p.hasArgument ? 1 : 0);
                if (m != null) m.Invoke(p.target, BindingFlags.DoNotWrapExceptions, null, p.hasArgument ? new[] { p.argument } : null, null);
            }
            foreach (var call in m_Calls.ToArray()) call();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour { }
    public class PointerEventData
    {
        /// <summary>
        /// The event system argument is ignored in this stub, whereas Unity's PointerEventData
        /// keeps it.
        /// </summary>
        public PointerEventData(EventSystem eventSystem) { }
    }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : MonoBehaviour { public Color color = Color.white; }
    public class Text : Graphic { public string text = ""; }
    public class Image : Graphic { public Sprite sprite; }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        /// <summary>
        /// Select does nothing in this stub; Unity's Select makes the object the current
        /// EventSystem selection.
        /// </summary>
        public virtual void Select() { }
    }

    /// <summary>
    /// Unlike Unity's Button, this stub handles no pointer clicks, so onClick fires only when
    /// invoked directly.
    /// </summary>
    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Scrollbar : Selectable
    {
        [SerializeField] float m_Value;
        public float size = 0.2f;
        public float value { get => m_Value; set => m_Value = Mathf.Clamp(value, 0, 1); }
    }

    public class Slider : Selectable
    {
        [SerializeField] float m_Value;
        public float minValue, maxValue = 1;
        public float value { get => m_Value; set => m_Value = Mathf.Clamp(value, minValue, maxValue); }
    }

    public class InputField : Selectable { public string text = ""; }
}
