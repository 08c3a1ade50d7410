// Stand-in for UnityEngine.Transform and RectTransform: the parent/child tree, Find by path
// (inactive children included), local and world position (translation and scale only), Rotate,
// and the RectTransform's sizeDelta, anchoredPosition and pivot. Every GameObject here gets a
// RectTransform, as every object of these UI scenes has one.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentField;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPositionField;
        internal Vector3 localScaleField = Vector3.one;

        public Transform parent { get { return parentField; } }

        public Transform root { get { return parentField == null ? this : parentField.root; } }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }

        public virtual Vector3 localPosition { get { return localPositionField; } set { localPositionField = value; } }

        public Vector3 localScale { get { return localScaleField; } set { localScaleField = value; } }

        public Vector3 position
        {
            get
            {
                if (parentField == null) return localPosition;
                var s = parentField.lossyScale;
                return parentField.position + new Vector3(localPosition.x * s.x, localPosition.y * s.y, localPosition.z * s.z);
            }
            set
            {
                if (parentField == null) { localPosition = value; return; }
                var s = parentField.lossyScale;
                var d = value - parentField.position;
                localPosition = new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
            }
        }

        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

        public Vector3 lossyScale
        {
            get
            {
                if (parentField == null) return localScale;
                var s = parentField.lossyScale;
                return new Vector3(localScale.x * s.x, localScale.y * s.y, localScale.z * s.z);
            }
        }

        /// <summary>Nothing is drawn, so the rotation is not kept.</summary>
        public void Rotate(float x, float y, float z) { }

        /// <summary>
        /// Unity's SetParent with worldPositionStays true also keeps world rotation and scale by
        /// changing localScale; this stub keeps only the world position, so localScale is left as
        /// it was under the new parent.
        /// </summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            var world = position;
            bool wasActive = gameObject.activeInHierarchy;
            SetParentRaw(p);
            if (worldPositionStays) position = world;
            if (p != null && !gameObject.IsPrefab && !p.gameObject.IsPrefab) gameObject.MoveToScene(p.gameObject.sceneRef);
            if (gameObject.IsPrefab) return;
            if (!wasActive && gameObject.activeInHierarchy) Engine.WakeTree(gameObject);
            else if (wasActive && !gameObject.activeInHierarchy) Engine.DisableTree(gameObject);
        }

        internal void SetParentRaw(Transform p)
        {
            if (parentField != null) parentField.children.Remove(this);
            parentField = p;
            if (p != null) p.children.Add(this);
        }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var part in path.Split('/'))
            {
                t = t.children.Find(c => !c.destroyed && !c.gameObject.destroyed && c.gameObject.name == part);
                if (t == null) return null;
            }
            return t;
        }
    }

    public sealed class RectTransform : Transform
    {
        internal Vector2 sizeDeltaField = new Vector2(100, 100);
        internal Vector2 pivotField = new Vector2(0.5f, 0.5f);

        public Vector2 sizeDelta { get { return sizeDeltaField; } set { sizeDeltaField = value; } }

        public Vector2 pivot { get { return pivotField; } set { pivotField = value; } }

        /// <summary>
        /// In Unity anchoredPosition is measured from the anchors' reference point; this stub has
        /// no anchors and maps it straight to localPosition's x and y.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }
}
