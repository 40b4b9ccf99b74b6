// Stand-in for the Unity engine: UI (Graphic, Text, Image, Button, ColorBlock, Slider, ICanvasElement) and UnityEvent.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public enum CanvasUpdate { }

    public interface ICanvasElement
    {
        void Rebuild(CanvasUpdate executing);
        Transform transform { get; }
        bool IsDestroyed();
    }

    public abstract class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Text : Graphic { public string text { get; set; } = ""; }

    public class Image : Graphic { public Sprite sprite { get; set; } }

    public class Slider : UIBehaviour { public float value { get; set; } }

    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
        public Color pressedColor { get; set; }
        public static ColorBlock defaultColorBlock
        {
            get { return new ColorBlock { normalColor = Color.white, highlightedColor = new Color(245f / 255f, 245f / 255f, 245f / 255f, 1f), pressedColor = new Color(200f / 255f, 200f / 255f, 200f / 255f, 1f) }; }
        }
    }

    // Takes the press like Unity's Selectable; a click invokes onClick when active and interactable, also through parent CanvasGroups.
    public class Button : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
    {
        public bool interactable { get; set; } = true;
        public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;
        public UnityEvent onClick { get; set; } = new UnityEvent();

        /// <summary>
        /// Pressing and releasing change no visual state here, unlike Unity's Selectable, which
        /// switches between the normal, pressed and highlighted colours.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData) { }
        public void OnPointerUp(PointerEventData eventData) { }
        public void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive() && interactable && CanvasGroup.Allow(transform, g => g.interactable)) onClick.Invoke();
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        UnityAction calls_;
        public void AddListener(UnityAction call) { calls_ += call; }
        public void Invoke() { calls_?.Invoke(); }
    }
}
