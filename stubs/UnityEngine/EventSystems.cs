// Stand-in for the Unity engine: EventSystems (UIBehaviour, EventSystem, PointerEventData, handlers) and the finger the Player puts on the UI.
using System;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }
        public virtual bool IsActive() { return isActiveAndEnabled; }
        public bool IsDestroyed() { return this == null; }
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
        /// <summary>
        /// Only the first EventSystem to be enabled becomes current here, and disabling it leaves
        /// current null even while another one is enabled; Unity keeps a list of enabled
        /// EventSystems and falls back to the next one.
        /// </summary>
        protected override void OnEnable() { if (current == null) current = this; }
        protected override void OnDisable() { if (current == this) current = null; }
    }

    public class PointerEventData
    {
        /// <summary>
        /// Unity's enum also has Right and Middle, but this stub has only Left.
        /// </summary>
        public enum InputButton { Left }
        public InputButton button { get; set; }
        public Vector2 position { get; set; }
        /// <summary>
        /// This is always null in this stub, whereas Unity gives the camera used by the press
        /// raycast, which is null only for overlay canvases.
        /// </summary>
        public Camera pressEventCamera { get { return null; } }
    }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IInitializePotentialDragHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IScrollHandler { void OnScroll(PointerEventData eventData); }

    // One finger moved by the Player: feeds Input and sends the pointer events to the topmost raycast target at the object, as Unity's input module does.
    public static class PointerInput
    {
        const float DragThreshold = 10f;

        /// <summary>Finger down on the target's centre for one frame, then up: pointer down, up and click.</summary>
        public static void Tap(GameObject target) { Drag(target, Vector2.zero, 0f); }

        /// <summary>Finger down on the target's centre, moved by delta pixels over the seconds, then up (Unity's event order).</summary>
        public static void Drag(GameObject target, Vector2 delta, float seconds)
        {
            Vector2 start = target.transform.position;
            var e = new PointerEventData { position = start };
            bool ui = EventSystem.current != null && target.activeInHierarchy && CanvasGroup.Allow(target.transform, g => g.blocksRaycasts);
            GameObject top = ui ? Topmost(target.transform.root, start, null) : null;
            if (top != null && top != target && !IsUnder(top.transform, target.transform))
            {
                if (Topmost(target.transform, start, null) != null || Handler<IPointerDownHandler>(top) == null && Handler<IPointerClickHandler>(top) == null) Debug.Log("[Input] the finger on " + target.name + " lands on " + top.name);
                target = top;
            }
            GameObject press = null, drag = null;
            bool dragging = false;
            Input.SetFinger(start);
            if (ui)
            {
                press = Handler<IPointerDownHandler>(target);
                Send<IPointerDownHandler>(press, h => h.OnPointerDown(e));
                press = press ?? Handler<IPointerClickHandler>(target);
                drag = Handler<IDragHandler>(target);
                Send<IInitializePotentialDragHandler>(drag, h => h.OnInitializePotentialDrag(e));
            }
            EngineHost.Step();
            int frames = seconds <= 0f ? 0 : Math.Max(1, (int)Math.Round(seconds / EngineHost.FrameTime));
            for (int i = 1; i <= frames; i++)
            {
                float f = (float)i / frames;
                e.position = new Vector2(start.x + delta.x * f, start.y + delta.y * f);
                Input.SetFinger(e.position);
                if (drag != null && !dragging && (e.position - start).magnitude >= DragThreshold)
                {
                    Send<IBeginDragHandler>(drag, h => h.OnBeginDrag(e));
                    dragging = true;
                }
                if (dragging)
                {
                    if (press != drag) { Send<IPointerUpHandler>(press, h => h.OnPointerUp(e)); press = null; }
                    Send<IDragHandler>(drag, h => h.OnDrag(e));
                }
                EngineHost.Step();
            }
            Input.ReleaseFinger();
            Send<IPointerUpHandler>(press, h => h.OnPointerUp(e));
            if (press != null && press == Handler<IPointerClickHandler>(target)) Send<IPointerClickHandler>(press, h => h.OnPointerClick(e));
            if (dragging) Send<IEndDragHandler>(drag, h => h.OnEndDrag(e));
            EngineHost.Step();
        }

        // The last drawn active raycast target under the point (draw order: the hierarchy, depth first).
        static GameObject Topmost(Transform t, Vector2 point, GameObject hit)
        {
            if (!t.gameObject.activeInHierarchy) return hit;
            UI.Graphic g = t.GetComponent<UI.Graphic>();
            // Hits are ranked by hierarchy order alone and tested without a camera, unlike Unity's
            // GraphicRaycaster, which also weighs canvas sort order and the canvas camera.
            if (g != null && g.enabled && g.raycastTarget && t is RectTransform r && CanvasGroup.Allow(t, c => c.blocksRaycasts) && RectTransformUtility.RectangleContainsScreenPoint(r, point, null)) hit = t.gameObject;
            for (int i = 0; i < t.childCount; i++) hit = Topmost(t.GetChild(i), point, hit);
            return hit;
        }

        static bool IsUnder(Transform t, Transform parent)
        {
            for (; t != null; t = t.parent) if (t == parent) return true;
            return false;
        }

        static T[] Handlers<T>(GameObject go)
        {
            return go == null ? new T[0] : go.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToArray();
        }

        // The first object up the parent chain that handles T (ExecuteEvents.GetEventHandler).
        static GameObject Handler<T>(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parent) if (Handlers<T>(t.gameObject).Length > 0) return t.gameObject;
            return null;
        }

        static void Send<T>(GameObject go, Action<T> call)
        {
            foreach (T h in Handlers<T>(go))
                try { call(h); } catch (Exception ex) { Debug.LogException(ex); }
        }
    }
}
