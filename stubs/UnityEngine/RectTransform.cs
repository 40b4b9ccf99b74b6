// Stand-in for the Unity engine: RectTransform (anchors and pivot at the centre), RectTransformUtility, Canvas, CanvasGroup and Sprite.
using System;

namespace UnityEngine
{
    public partial class RectTransform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        public Vector2 anchoredPosition { get { return localPosition_; } set { localPosition_ = new Vector3(value.x, value.y, localPosition_.z); } }
        public Vector3 anchoredPosition3D { get { return localPosition_; } set { localPosition_ = value; } }
        public Rect rect
        {
            get
            {
                Vector2 s = GetComponent<Canvas>() != null ? new Vector2(Screen.width, Screen.height) : sizeDelta;
                return new Rect(-s.x * 0.5f, -s.y * 0.5f, s.x, s.y);
            }
        }
    }

    // The UI is a screen-space overlay: world positions are screen pixels and no camera is used.
    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z));
            return true;
        }
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out Vector2 p);
            Rect r = rect.rect;
            return p.x >= r.x && p.y >= r.y && p.x <= r.x + r.width && p.y <= r.y + r.height;
        }
    }

    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
        public float scaleFactor { get; set; } = 1f;

        // A root canvas covers the screen: its centre is the screen's centre.
        void OnEnable()
        {
            for (Transform p = transform.parent; p != null; p = p.parent) if (p.GetComponent<Canvas>() != null) return;
            transform.position = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;

        // True when no enabled group on t or its parents fails the test.
        internal static bool Allow(Transform t, Func<CanvasGroup, bool> test)
        {
            for (; t != null; t = t.parent)
                foreach (CanvasGroup g in t.GetComponents<CanvasGroup>()) if (g.enabled && !test(g)) return false;
            return true;
        }
    }

    public sealed class Sprite : Object
    {
        public Rect rect { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { rect = rect }; }
    }
}
