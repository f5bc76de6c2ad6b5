// Stand-in for Unity's 2D physics: the colliders (BoxCollider2D with its size and center,
// CircleCollider2D with its radius, both placed, turned and scaled by their Transform), the
// queries (Raycast, OverlapCircle) against the enabled colliders of active objects, triggers
// included as Unity's default, and the trigger messages: each physics step a pair of colliders
// on two objects, one of them a trigger, that starts, keeps or stops overlapping sends
// OnTriggerEnter2D/Stay2D/Exit2D to the behaviours of both (disabled ones too); a collider that is
// disabled leaves its contacts without an Exit, as in Unity 5 (enabled again, it enters anew). A ray that
// starts inside a collider reports it at distance 0 (Unity 2D's default). Rigidbody2D keeps its
// settings only: no body is simulated, the game's scripts move everything. Also LayerMask and
// RaycastHit2D.
using System;
using System.Collections.Generic;
using UnityStandIn;

namespace UnityEngine
{
    public struct LayerMask
    {
        private int m_Mask;

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int mask) { return new LayerMask { m_Mask = mask }; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }

        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;

        /// <summary>The ray's first contact within the distance (direction of length 1), or none.</summary>
        internal abstract bool Cast(Vector2 origin, Vector2 dir, float distance, out float at, out Vector2 normal);

        /// <summary>The point of this collider nearest to p (p itself when inside).</summary>
        internal abstract Vector2 Closest(Vector2 p);
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 center;

        /// <summary>The box's corners in the world, in turn.</summary>
        internal Vector2[] Corners()
        {
            Vector2 h = size * 0.5f;
            var local = new[] { new Vector2(-h.x, -h.y), new Vector2(h.x, -h.y), new Vector2(h.x, h.y), new Vector2(-h.x, h.y) };
            var corners = new Vector2[4];
            for (int i = 0; i < 4; i++) { corners[i] = transform.TransformPoint(center + local[i]); }
            return corners;
        }

        /// <summary>The outward normal of the edge from corner i to the next.</summary>
        private static Vector2 EdgeNormal(Vector2[] c, int i)
        {
            Vector2 e = c[(i + 1) % 4] - c[i];
            Vector2 n = new Vector2(e.y, -e.x).normalized;
            Vector2 mid = (c[0] + c[2]) * 0.5f;
            return Vector2.Dot(n, c[i] - mid) < 0 ? -n : n;
        }

        internal override bool Cast(Vector2 origin, Vector2 dir, float distance, out float at, out Vector2 normal)
        {
            Vector2[] c = Corners();
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            normal = -dir;
            at = 0;
            for (int i = 0; i < 4; i++)
            {
                Vector2 n = EdgeNormal(c, i);
                float toward = Vector2.Dot(n, dir);
                float outside = Vector2.Dot(n, origin - c[i]);
                if (Math.Abs(toward) < 1e-9f)
                {
                    if (outside > 0) { return false; }
                    continue;
                }
                float t = -outside / toward;
                if (toward < 0 && t > enter) { enter = t; normal = n; }
                if (toward > 0 && t < exit) { exit = t; }
            }
            if (enter > exit || exit < 0 || enter > distance) { return false; }
            if (enter <= 0) { normal = -dir; enter = 0; }
            at = enter;
            return true;
        }

        internal override Vector2 Closest(Vector2 p)
        {
            Vector2[] c = Corners();
            bool inside = true;
            for (int i = 0; i < 4; i++) { inside &= Vector2.Dot(EdgeNormal(c, i), p - c[i]) <= 0; }
            if (inside) { return p; }
            Vector2 best = c[0];
            for (int i = 0; i < 4; i++)
            {
                Vector2 a = c[i], e = c[(i + 1) % 4] - a;
                float t = Math.Max(0f, Math.Min(1f, Vector2.Dot(p - a, e) / e.sqrMagnitude));
                Vector2 q = a + e * t;
                if ((q - p).sqrMagnitude < (best - p).sqrMagnitude) { best = q; }
            }
            return best;
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal Vector2 Center { get { return transform.position; } }

        /// <summary>The radius in the world: scaled by the larger of x and y, as Unity does.</summary>
        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            }
        }

        internal override bool Cast(Vector2 origin, Vector2 dir, float distance, out float at, out Vector2 normal)
        {
            Vector2 m = origin - Center;
            float r = WorldRadius;
            float b = Vector2.Dot(m, dir), cc = m.sqrMagnitude - r * r;
            at = 0;
            normal = -dir;
            if (cc <= 0) { return true; }
            float disc = b * b - cc;
            if (b > 0 || disc < 0) { return false; }
            at = -b - Mathf.Sqrt(disc);
            if (at > distance) { return false; }
            normal = (origin + dir * at - Center).normalized;
            return true;
        }

        internal override Vector2 Closest(Vector2 p)
        {
            Vector2 d = p - Center;
            float r = WorldRadius;
            return d.sqrMagnitude <= r * r ? p : Center + d.normalized * r;
        }
    }

    public sealed class Rigidbody2D : Component
    {
        public bool isKinematic;
        public bool fixedAngle;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);

        /// <summary>The pairs of colliders that overlapped at the last step.</summary>
        internal static readonly HashSet<KeyValuePair<Collider2D, Collider2D>> contacts = new HashSet<KeyValuePair<Collider2D, Collider2D>>();

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hit = new RaycastHit2D();
            if (direction.sqrMagnitude == 0) { return hit; }
            Vector2 dir = direction.normalized;
            float nearest = float.PositiveInfinity;
            foreach (Collider2D c in Colliders(layerMask))
            {
                float at;
                Vector2 normal;
                if (c.Cast(origin, dir, distance, out at, out normal) && at < nearest)
                {
                    nearest = at;
                    hit = new RaycastHit2D { collider = c, point = origin + dir * at, normal = normal, distance = at };
                }
            }
            return hit;
        }

        /// <summary>A collider that the circle touches, or null.</summary>
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
        {
            foreach (Collider2D c in Colliders(layerMask))
            {
                if ((c.Closest(point) - point).sqrMagnitude <= radius * radius) { return c; }
            }
            return null;
        }

        private static List<Collider2D> Colliders(int layerMask)
        {
            var list = new List<Collider2D>();
            foreach (GameObject go in Engine.Objects)
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) { continue; }
                foreach (Component c in go.components)
                {
                    var col = c as Collider2D;
                    if ((object)col != null && col.enabled && !col.destroyed) { list.Add(col); }
                }
            }
            return list;
        }

        /// <summary>One physics step: the trigger messages of the contacts that began, lasted or ended.</summary>
        internal static void Step()
        {
            List<Collider2D> all = Colliders(~0);
            var now = new HashSet<KeyValuePair<Collider2D, Collider2D>>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && Overlap(a, b))
                    {
                        now.Add(new KeyValuePair<Collider2D, Collider2D>(a, b));
                    }
                }
            }
            var old = new List<KeyValuePair<Collider2D, Collider2D>>(contacts);
            contacts.Clear();
            contacts.UnionWith(now);
            foreach (KeyValuePair<Collider2D, Collider2D> pair in now)
            {
                Tell(pair, old.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            }
            foreach (KeyValuePair<Collider2D, Collider2D> pair in old)
            {
                if (!now.Contains(pair) && pair.Key.enabled && pair.Value.enabled) { Tell(pair, "OnTriggerExit2D"); }
            }
        }

        private static void Tell(KeyValuePair<Collider2D, Collider2D> pair, string message)
        {
            Tell(pair.Key.gameObject, message, pair.Value);
            Tell(pair.Value.gameObject, message, pair.Key);
        }

        private static void Tell(GameObject go, string message, Collider2D other)
        {
            if (go.destroyed || !go.activeInHierarchy) { return; }
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour && ((MonoBehaviour)c).awoken && !c.destroyed) { Engine.Send(c, message, other); }
            }
        }

        /// <summary>Two shapes overlap: a circle by the other's point nearest its center, two boxes by the separating axis test.</summary>
        private static bool Overlap(Collider2D a, Collider2D b)
        {
            var circle = a as CircleCollider2D;
            Collider2D other = b;
            if ((object)circle == null) { circle = b as CircleCollider2D; other = a; }
            if ((object)circle != null)
            {
                float r = circle.WorldRadius;
                return (other.Closest(circle.Center) - circle.Center).sqrMagnitude < r * r;
            }
            return !Separated((BoxCollider2D)a, (BoxCollider2D)b) && !Separated((BoxCollider2D)b, (BoxCollider2D)a);
        }

        /// <summary>An edge of box a separates all of b's corners from a (the separating axis test).</summary>
        private static bool Separated(BoxCollider2D a, BoxCollider2D b)
        {
            Vector2[] ca = a.Corners(), cb = b.Corners();
            Vector2 mid = (ca[0] + ca[2]) * 0.5f;
            for (int i = 0; i < 4; i++)
            {
                Vector2 e = ca[(i + 1) % 4] - ca[i];
                Vector2 n = new Vector2(e.y, -e.x);
                if (Vector2.Dot(n, ca[i] - mid) < 0) { n = -n; }
                bool allOutside = true;
                foreach (Vector2 p in cb) { allOutside &= Vector2.Dot(n, p - ca[i]) >= 0; }
                if (allOutside) { return true; }
            }
            return false;
        }
    }
}
