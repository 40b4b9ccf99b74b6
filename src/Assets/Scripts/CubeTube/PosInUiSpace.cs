// Places a 3D object (the summary's skin preview) where a UI element shows on screen.
using UnityEngine;

namespace CubeTube
{
    public class PosInUiSpace : MonoBehaviour
    {
        public RectTransform uiElement_;
        public Camera uiCamera_;
        public Camera camera_;
        public float distance_ = 10f;

        public void Refresh()
        {
            Vector3 p = uiCamera_.WorldToViewportPoint(uiElement_.position);
            p.z = distance_;
            transform.position = camera_.ViewportToWorldPoint(p);
        }
    }
}
