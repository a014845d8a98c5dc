// Stand-in for Unity's UI, events and event system (UnityEngine.UI, UnityEngine.Events,
// UnityEngine.EventSystems): components keep their state; the host delivers clicks and pointers.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke()
        {
            foreach (var call in listeners.ToArray()) Engine.Guard(() => call());
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour { public Sprite sprite; }
    public class Text : Behaviour { public string text = ""; }

    public class Slider : Behaviour
    {
        float current;
        /// <summary>
        /// The value is always clamped to 0..1. Unity clamps to minValue..maxValue, which default
        /// to 0 and 1 and which this class lacks.
        /// </summary>
        public float value { get => current; set => current = Mathf.Clamp01(value); }
        public bool interactable = true;
    }

    public struct SpriteState { public Sprite highlightedSprite, pressedSprite, disabledSprite; }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public bool interactable = true;
        public SpriteState spriteState;
        internal override void Cloned() { onClick = new ButtonClickedEvent(); }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { public Vector2 position; }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
}
