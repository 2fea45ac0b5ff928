// Stand-in for the Unity engine's Transform and RectTransform: parent/child tree, local and world position, rotation and scale, sibling order, UI rectangles.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentTr;
        internal readonly List<Transform> children = new List<Transform>();
        private Vector3 localPosValue = new Vector3(0f, 0f, 0f);
        private Quaternion localRotValue = new Quaternion(0f, 0f, 0f, 1f);
        private Vector3 localSclValue = new Vector3(1f, 1f, 1f);

        // Counts every change of a transform's place, turn, scale or parent: what is worked out of world positions
        // (a collider's world shape) holds until it changes.
        internal static int changes;

        internal Vector3 localPos
        {
            get { return localPosValue; }
            set { localPosValue = value; changes++; }
        }

        internal Quaternion localRot
        {
            get { return localRotValue; }
            set { localRotValue = value; changes++; }
        }

        internal Vector3 localScl
        {
            get { return localSclValue; }
            set { localSclValue = value; changes++; }
        }

        public Vector3 localPosition
        {
            get { return localPos; }
            set { localPos = value; }
        }

        public Quaternion localRotation
        {
            get { return localRot; }
            set { localRot = value; }
        }

        public Vector3 localScale
        {
            get { return localScl; }
            set { localScl = value; }
        }

        public Vector3 position
        {
            get { return parentTr != null ? parentTr.TransformPoint(localPos) : localPos; }
            set { localPos = parentTr != null ? parentTr.InverseTransformPoint(value) : value; }
        }

        public Quaternion rotation
        {
            get { return parentTr != null ? parentTr.rotation * localRot : localRot; }
            set { localRot = parentTr != null ? Inverse(parentTr.rotation) * value : value; }
        }

        // Product of the local scales up the tree (exact without rotated non-uniform scale).
        internal Vector3 LossyScale
        {
            get
            {
                if (parentTr == null)
                {
                    return localScl;
                }
                var p = parentTr.LossyScale;
                return new Vector3(p.x * localScl.x, p.y * localScl.y, p.z * localScl.z);
            }
        }

        public Transform parent
        {
            get { return parentTr; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform p) => SetParent(p, true);

        /// <summary>Moves this transform under p (or to the scene root when null); with worldPositionStays the world position, rotation and scale are kept.</summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentTr))
            {
                return;
            }
            for (var t = p; t != null; t = t.parentTr)
            {
                if (ReferenceEquals(t, this))
                {
                    Debug.LogError("Cannot set the parent of '" + name + "' to itself or one of its children.");
                    return;
                }
            }
            var go = owner;
            bool wasActive = go.activeInHierarchy;
            Vector3 worldPos = position;
            Quaternion worldRot = rotation;
            Vector3 worldScale = LossyScale;

            if (parentTr != null)
            {
                parentTr.children.Remove(this);
            }
            else
            {
                EngineLoop.RemoveRoot(go);
            }
            parentTr = p;
            changes++;
            if (p != null)
            {
                p.children.Add(this);
                EngineLoop.HierarchyChanged();
            }
            else
            {
                EngineLoop.AddRoot(go);
            }

            if (worldPositionStays)
            {
                position = worldPos;
                rotation = worldRot;
                var ps = p != null ? p.LossyScale : new Vector3(1f, 1f, 1f);
                localScl = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
            }
            if (wasActive != go.activeInHierarchy)
            {
                EngineLoop.SyncTree(go);
            }
            EngineLoop.SendToTree(go, "OnTransformParentChanged");
        }

        private static float Div(float a, float b) => b == 0f ? a : a / b;

        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= children.Count)
            {
                // Unity throws a UnityException with this same message; this stub throws
                // ArgumentOutOfRangeException instead, so a catch written for one type misses the
                // other.
                throw new ArgumentOutOfRangeException(nameof(index), "Transform child out of bounds");
            }
            return children[index];
        }

        /// <summary>Finds a child by name, or a descendant by a path "a/b" (inactive ones too).</summary>
        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0)
                {
                    continue;
                }
                t = t.FindChild(part);
                if (t == null)
                {
                    return null;
                }
            }
            return t;
        }

        internal Transform FindChild(string n)
        {
            foreach (var child in children)
            {
                if (child.owner.name == n)
                {
                    return child;
                }
            }
            return null;
        }

        public int GetSiblingIndex() => parentTr != null ? parentTr.children.IndexOf(this) : EngineLoop.RootIndex(owner);

        public void SetSiblingIndex(int index)
        {
            if (parentTr == null)
            {
                EngineLoop.SetRootIndex(owner, index);
                return;
            }
            var list = parentTr.children;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
            EngineLoop.HierarchyChanged();
        }

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public void SetAsFirstSibling() => SetSiblingIndex(0);

        /// <summary>Moves along the transform's own axes (Space.Self).</summary>
        public void Translate(Vector3 translation)
        {
            position = position + rotation * translation;
        }

        /// <summary>Local point to world point through every parent's position, rotation and scale.</summary>
        public Vector3 TransformPoint(Vector3 p)
        {
            var scaled = new Vector3(p.x * localScl.x, p.y * localScl.y, p.z * localScl.z);
            var inParent = localPos + localRot * scaled;
            return parentTr != null ? parentTr.TransformPoint(inParent) : inParent;
        }

        /// <summary>
        /// Unity makes InverseTransformPoint public on Transform; here it is internal, so only code
        /// in this assembly can call it.
        /// </summary>
        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            var inParent = parentTr != null ? parentTr.InverseTransformPoint(p) : p;
            var unrotated = Inverse(localRot) * (inParent - localPos);
            return new Vector3(Div(unrotated.x, localScl.x), Div(unrotated.y, localScl.y), Div(unrotated.z, localScl.z));
        }

        internal static Quaternion Inverse(Quaternion q)
        {
            float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
            if (n <= 0f)
            {
                return q;
            }
            return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
        }
    }

    /// <summary>A Transform with a rectangle; anchors sit at the parent's centre as points, so the size is sizeDelta.</summary>
    public class RectTransform : Transform
    {
        internal Vector2 sizeDeltaValue = new Vector2(100f, 100f);
        internal Vector2 pivotValue = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// Unity exposes anchorMin and anchorMax as public properties; here they are internal
        /// fields with no public setter, so outside code keeps the point anchors at the parent's
        /// centre and rect stays sizeDelta wide.
        /// </summary>
        internal Vector2 anchorMinValue = new Vector2(0.5f, 0.5f);
        internal Vector2 anchorMaxValue = new Vector2(0.5f, 0.5f);

        public Vector2 sizeDelta
        {
            get { return sizeDeltaValue; }
            set { sizeDeltaValue = value; }
        }

        public Vector2 pivot
        {
            get { return pivotValue; }
            set { pivotValue = value; }
        }

        private Vector2 ParentSize
        {
            get
            {
                if (!(parentTr is RectTransform p))
                {
                    return new Vector2(0f, 0f);
                }
                var r = p.rect;
                return new Vector2(r.width, r.height);
            }
        }

        /// <summary>Pivot position relative to the anchor reference point in the parent's rectangle.</summary>
        public Vector2 anchoredPosition
        {
            get
            {
                var r = AnchorReference();
                return new Vector2(localPos.x - r.x, localPos.y - r.y);
            }
            set
            {
                var r = AnchorReference();
                localPos = new Vector3(r.x + value.x, r.y + value.y, localPos.z);
            }
        }

        private Vector2 AnchorReference()
        {
            if (!(parentTr is RectTransform p))
            {
                return new Vector2(0f, 0f);
            }
            var pr = p.rect;
            float ax = anchorMinValue.x + (anchorMaxValue.x - anchorMinValue.x) * pivotValue.x;
            float ay = anchorMinValue.y + (anchorMaxValue.y - anchorMinValue.y) * pivotValue.y;
            return new Vector2(pr.x + ax * pr.width, pr.y + ay * pr.height);
        }

        /// <summary>The rectangle in local space, with the pivot at the origin.</summary>
        public Rect rect
        {
            get
            {
                var ps = ParentSize;
                float w = sizeDeltaValue.x + (anchorMaxValue.x - anchorMinValue.x) * ps.x;
                float h = sizeDeltaValue.y + (anchorMaxValue.y - anchorMinValue.y) * ps.y;
                return new Rect(-pivotValue.x * w, -pivotValue.y * h, w, h);
            }
        }

        /// <summary>Fills the array with the world corners: bottom-left, top-left, top-right, bottom-right.</summary>
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            if (fourCornersArray == null || fourCornersArray.Length < 4)
            {
                Debug.LogError("Calling GetWorldCorners with an array that is null or has less than 4 elements.");
                return;
            }
            var r = rect;
            fourCornersArray[0] = TransformPoint(new Vector3(r.x, r.y, 0f));
            fourCornersArray[1] = TransformPoint(new Vector3(r.x, r.y + r.height, 0f));
            fourCornersArray[2] = TransformPoint(new Vector3(r.x + r.width, r.y + r.height, 0f));
            fourCornersArray[3] = TransformPoint(new Vector3(r.x + r.width, r.y, 0f));
        }
    }
}
