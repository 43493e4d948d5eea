// Stand-in for the Unity engine's Transform (Unity itself is not rebuilt): a parent and children,
// local position, rotation and scale, and the world values worked out from them.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [System.NonSerialized] internal Transform parentT;
        [System.NonSerialized] internal List<Transform> children = new List<Transform>();
        [System.NonSerialized] public Vector3 localPosition;
        [System.NonSerialized] public Quaternion localRotation = Quaternion.identity;
        [System.NonSerialized] public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parentT; }
            set
            {
                Vector3 p = position, s = lossyScale; Quaternion r = rotation;
                if (parentT != null) parentT.children.Remove(this);
                parentT = value;
                if (value != null) value.children.Add(this);
                position = p; rotation = r;
                Vector3 ps = value == null ? Vector3.one : value.lossyScale;
                localScale = new Vector3(s.x / ps.x, s.y / ps.y, s.z / ps.z);
            }
        }
        public Transform root { get { return parentT == null ? this : parentT.root; } }
        public int childCount { get { return children.Count; } }
        public Vector3 lossyScale { get { return parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale); } }

        public Vector3 position
        {
            get { return parentT == null ? localPosition : parentT.TransformPoint(localPosition); }
            set { localPosition = parentT == null ? value : parentT.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
            set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 inParent = localPosition + localRotation * Vector3.Scale(localScale, p);
            return parentT == null ? inParent : parentT.TransformPoint(inParent);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = parentT == null ? p : parentT.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(localRotation) * (inParent - localPosition);
            return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
        }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

        public void Translate(float x, float y, float z) { position += TransformDirection(new Vector3(x, y, z)); }
        public void Rotate(float x, float y, float z) { localRotation = localRotation * Quaternion.Euler(x, y, z); }
        public void LookAt(Vector3 target)
        {
            Vector3 d = target - position;
            if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, Vector3.up);
        }

        /// <summary>Finds a child by name, or a descendant by a "a/b" path.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.gameObject.name == part && !c.destroyed);
                if (t == null) return null;
            }
            return t;
        }
        public Transform FindChild(string path) { return Find(path); }
        public void DetachChildren() { foreach (var c in children.ToList()) c.parent = null; }

        /// <summary>This transform and all below it, depth first.</summary>
        internal IEnumerable<Transform> Walk()
        {
            yield return this;
            foreach (var c in children.ToList())
                foreach (var d in c.Walk()) yield return d;
        }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
    }
}
