// Stand-in for the Unity engine: Transform, the hierarchy and local/world composition.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parent_;
        internal List<Transform> children_ = new List<Transform>();
        internal Vector3 localPosition_;
        internal Quaternion localRotation_ = Quaternion.identity;
        internal Vector3 localScale_ = Vector3.one;

        public Transform parent { get { return parent_; } set { SetParent(value, true); } }
        public Transform root { get { return parent_ == null ? this : parent_.root; } }
        public int childCount { get { return children_.Count; } }
        public Transform GetChild(int i) { return children_[i]; }
        /// <summary>
        /// This stub iterates a copy of the child list, so a foreach that reparents or adds
        /// children still visits exactly the children it started with. Unity's enumerator reads
        /// children by index as it goes, so the same loop can skip some there.
        /// </summary>
        public IEnumerator GetEnumerator() { return new List<Transform>(children_).GetEnumerator(); }

        public Vector3 localPosition { get { return localPosition_; } set { localPosition_ = value; } }
        public Quaternion localRotation { get { return localRotation_; } set { localRotation_ = value; } }
        public Vector3 localScale { get { return localScale_; } set { localScale_ = value; } }
        public Vector3 lossyScale
        {
            get { Vector3 p = parent_ == null ? Vector3.one : parent_.lossyScale; return new Vector3(p.x * localScale_.x, p.y * localScale_.y, p.z * localScale_.z); }
        }
        public Vector3 position
        {
            get { return parent_ == null ? localPosition_ : parent_.TransformPoint(localPosition_); }
            set { localPosition_ = parent_ == null ? value : parent_.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return parent_ == null ? localRotation_ : parent_.rotation * localRotation_; }
            set { localRotation_ = parent_ == null ? value : Quaternion.Inverse(parent_.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        /// <summary>
        /// This stub applies the product of all local scales along the object's final axes, whereas
        /// Unity applies each level's scale before its parent's rotation. The results differ under
        /// a non-uniformly scaled parent with a rotated child.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale;
            return position + rotation * new Vector3(p.x * s.x, p.y * s.y, p.z * s.z);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale, l = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(s.x == 0 ? 0 : l.x / s.x, s.y == 0 ? 0 : l.y / s.y, s.z == 0 ? 0 : l.z / s.z);
        }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parent_) return;
            Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
            bool wasActive = gameObject_.activeInHierarchy;
            var was = wasActive ? EngineHost.ActiveBehaviours(gameObject_) : null;
            if (parent_ != null) parent_.children_.Remove(this);
            parent_ = p;
            if (p != null) p.children_.Add(this);
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScale_ = new Vector3(ps.x == 0 ? 0 : scale.x / ps.x, ps.y == 0 ? 0 : scale.y / ps.y, ps.z == 0 ? 0 : scale.z / ps.z);
            }
            bool isActive = gameObject_.activeInHierarchy;
            if (wasActive && !isActive) EngineHost.Deactivated(was);
            else if (!wasActive && isActive) EngineHost.Activated(gameObject_);
        }

        public void SetAsLastSibling() { if (parent_ != null) { parent_.children_.Remove(this); parent_.children_.Add(this); } }
    }

    public partial class RectTransform : Transform { }
}
