// Stands in for UnityEngine.Transform and RectTransform: the object hierarchy and plain 2D
// placement (world position = parent's world position + localPosition x parent's world scale;
// rotation only turns Translate's own axes).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentT;
        internal List<Transform> children = new List<Transform>();
        Vector3 lp, ls = Vector3.one;
        Quaternion lr;

        public Transform parent { get => parentT; set => SetParent(value); }
        public Vector3 localPosition { get => lp; set => lp = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        internal Vector3 lossyScale => parentT == null ? ls : Vector3.Mul(parentT.lossyScale, ls);
        public Vector3 position
        {
            // The parent's rotation plays no part in the world position here, whereas Unity
            // rotates localPosition by it.
            get => parentT == null ? lp : parentT.position + Vector3.Mul(lp, parentT.lossyScale);
            set => lp = parentT == null ? value : Vector3.Div(value - parentT.position, parentT.lossyScale, Vector3.zero);
        }
        internal Quaternion rotation
        {
            get => parentT == null ? lr : new Quaternion { euler = parentT.rotation.euler + lr.euler };
            set => lr = new Quaternion { euler = parentT == null ? value.euler : value.euler - parentT.rotation.euler };
        }

        // Moves by the given amount along the object's own axes (its z rotation applied), or in
        // world units with Space.World.
        public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
        public void Translate(Vector3 translation, Space relativeTo)
        {
            if (relativeTo == Space.Self)
            {
                double a = rotation.euler.z * Math.PI / 180, c = Math.Cos(a), s = Math.Sin(a);
                translation = new Vector3((float)(translation.x * c - translation.y * s), (float)(translation.x * s + translation.y * c), translation.z);
            }
            position += translation;
        }
        public void Rotate(Vector3 eulers) { lr.euler += eulers; }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var part in n.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if ((object)p == parentT) return;
            Vector3 wp = position, ws = lossyScale;
            bool was = go.activeInHierarchy;
            if (parentT != null) parentT.children.Remove(this); else EngineLoop.roots.Remove(go);
            parentT = p;
            if (p != null) p.children.Add(this); else EngineLoop.roots.Add(go);
            // Only position and scale are kept: the local rotation stays as it was, so the world
            // rotation changes with the new parent, whereas Unity keeps the world rotation too.
            if (worldPositionStays)
            {
                position = wp;
                if (p != null) ls = Vector3.Div(ws, p.lossyScale, ls); else ls = ws;
            }
            if (was != go.activeInHierarchy) EngineLoop.Refresh(go);
        }
    }

    public enum Space { World, Self }

    // A UI transform: anchoredPosition is its local x, y; rect is sizeDelta centred on the pivot (0.5).
    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }
}
