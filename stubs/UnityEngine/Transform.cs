// Stand-in for Unity: Transform and RectTransform (2D: rotation about z only; the state lives on the GameObject).
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform() { }
        GameObject G => go;

        public Vector3 localScale { get => G.localScl; set => G.localScl = value; }
        public Vector3 localEulerAngles
        {
            get => new Vector3(0, 0, Mathf.Repeat(G.localAngle, 360f));
            // Only z is kept and x and y are dropped, unlike Unity, which applies all three
            // angles.
            set => G.localAngle = value.z;
        }
        public Vector3 eulerAngles
        {
            get => new Vector3(0, 0, Mathf.Repeat(WorldAngle(G), 360f));
            set => G.localAngle = value.z - (G.parentGo != null ? WorldAngle(G.parentGo) : 0f);
        }
        public Quaternion rotation { get => Quaternion.Euler(eulerAngles); set => eulerAngles = value.eulerAngles; }
        public Vector3 lossyScale => LossyScale(G);

        public Vector3 position
        {
            get => G.parentGo == null ? G.localPos : Point(G.parentGo, G.localPos);
            set => G.localPos = G.parentGo == null ? value : InversePoint(G.parentGo, value);
        }

        /// <summary>
        /// xAngle and yAngle are ignored, unlike Unity, which rotates about all three axes.
        /// </summary>
        public void Rotate(float xAngle, float yAngle, float zAngle) => G.localAngle += zAngle;
        public void Rotate(Vector3 eulers) => G.localAngle += eulers.z;

        public Transform parent { get => G.parentGo?.transform; set => SetParent(value, true); }

        public void SetParent(Transform parent) => SetParent(parent, true);
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            var np = parent?.go;
            if (ReferenceEquals(np, G.parentGo)) return;
            bool wasActive = G.activeInHierarchy;
            Vector3 wp = position, ws = lossyScale; float wa = WorldAngle(G);
            G.parentGo?.children.Remove(G);
            G.parentGo = np;
            np?.children.Add(G);
            if (worldPositionStays)
            {
                position = wp;
                var ps = np != null ? LossyScale(np) : Vector3.one;
                G.localScl = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
                G.localAngle = wa - (np != null ? WorldAngle(np) : 0f);
            }
            if (np != null && np.scene != null && G.scene != null && G.scene != np.scene) Engine.MoveToScene(G, np.scene);
            if (!wasActive && G.Live && G.activeInHierarchy) Engine.Awaken(G);
        }

        // Direct children, inactive ones too
        public Transform Find(string n) => G.children.FirstOrDefault(c => !c.destroyed && c.name == n)?.transform;

        public IEnumerator GetEnumerator() => G.children.Where(c => !c.destroyed).Select(c => c.transform).ToList().GetEnumerator();

        static float Div(float a, float b) => b == 0 ? a : a / b;
        static float WorldAngle(GameObject g) { float a = 0; for (; g != null; g = g.parentGo) a += g.localAngle; return a; }
        static Vector3 LossyScale(GameObject g)
        {
            var s = Vector3.one;
            for (; g != null; g = g.parentGo) s = Vector3.Scale(s, g.localScl);
            return s;
        }
        static Vector3 Rot(Vector3 p, float deg)
        {
            if (deg == 0) return p;
            float r = deg * Mathf.Deg2Rad, c = System.MathF.Cos(r), s = System.MathF.Sin(r);
            return new Vector3(p.x * c - p.y * s, p.x * s + p.y * c, p.z);
        }
        // local point of g -> world
        static Vector3 Point(GameObject g, Vector3 p)
        {
            for (; g != null; g = g.parentGo) p = Rot(Vector3.Scale(p, g.localScl), g.localAngle) + g.localPos;
            return p;
        }
        // world -> local point of g
        static Vector3 InversePoint(GameObject g, Vector3 w)
        {
            if (g.parentGo != null) w = InversePoint(g.parentGo, w);
            var p = Rot(w - g.localPos, -g.localAngle);
            return new Vector3(Div(p.x, g.localScl.x), Div(p.y, g.localScl.y), Div(p.z, g.localScl.z));
        }
    }

    // UI transform: anchoredPosition is the local x, y; rect is centred on it (the pivot is the middle)
    public sealed class RectTransform : Transform
    {
        internal RectTransform() { }
        public Vector2 anchoredPosition
        {
            get => new Vector2(go.localPos.x, go.localPos.y);
            set => go.localPos = new Vector3(value.x, value.y, go.localPos.z);
        }
        public Vector2 sizeDelta { get => go.sizeDelta; set => go.sizeDelta = value; }
        public Rect rect => new Rect(-0.5f * go.sizeDelta.x, -0.5f * go.sizeDelta.y, go.sizeDelta.x, go.sizeDelta.y);
    }
}
