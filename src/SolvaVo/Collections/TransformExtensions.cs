// Transform helpers.
using UnityEngine;

namespace SolvaVo.Collections
{
    public static class TransformExtensions
    {
        public static void ChangeLayersRecursively(this Transform t, int layer)
        {
            t.gameObject.layer = layer;
            // Recurses through every descendant, active or not, so the whole hierarchy ends on the
            // given layer.
            foreach (Transform child in t) child.ChangeLayersRecursively(layer);
        }
    }
}
