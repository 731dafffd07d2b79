// Stand-in for the Unity engine: the orthographic camera, sprites, renderers, 2D bodies and
// colliders. Colliders are circles or upright capsules; a capsule is a segment with a radius.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        /// <summary>
        /// The first enabled, active camera found, where Unity looks for the camera tagged
        /// MainCamera.
        /// </summary>
        public static Camera main => (Camera)Engine.components.FirstOrDefault(c => c is Camera cam && !cam.isDestroyed && cam.enabled && cam.gameObject.activeInHierarchy);

        public float aspect => Screen.width / (float)Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            return new Vector3(
                p.x + (position.x / Screen.width - 0.5f) * 2f * orthographicSize * aspect,
                p.y + (position.y / Screen.height - 0.5f) * 2f * orthographicSize,
                p.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            return new Vector3(
                ((position.x - p.x) / (2f * orthographicSize * aspect) + 0.5f) * Screen.width,
                ((position.y - p.y) / (2f * orthographicSize) + 0.5f) * Screen.height,
                position.z - p.z);
        }

        internal bool Sees(Bounds b)
        {
            Vector3 p = transform.position;
            float halfHeight = orthographicSize, halfWidth = orthographicSize * aspect;
            return b.max.x > p.x - halfWidth && b.min.x < p.x + halfWidth && b.max.y > p.y - halfHeight && b.min.y < p.y + halfHeight;
        }
    }

    public class Texture2D : Object
    {
        public int width { get; }
        public int height { get; }

        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public sealed class Sprite : Object
    {
        Rect rect;
        Vector2 pivot;
        float pixelsPerUnit;

        /// <summary>Local bounds in world units, centred according to the pivot.</summary>
        public Bounds bounds
        {
            get
            {
                var size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
                var center = new Vector3((0.5f - pivot.x) * size.x, (0.5f - pivot.y) * size.y, 0f);
                return new Bounds(center, size);
            }
        }

        /// <summary>
        /// The texture is ignored in this stub, where Unity's sprite keeps it.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite { rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit };
        }
    }

    public enum SpriteMaskInteraction { None, VisibleInsideMask, VisibleOutsideMask }

    public class Renderer : Component
    {
        public bool enabled = true;
        internal bool wasVisible;

        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public SpriteMaskInteraction maskInteraction;

        /// <summary>The sprite's bounds scaled and placed in the world (rotation left aside).</summary>
        public override Bounds bounds
        {
            get
            {
                if (sprite == null) return base.bounds;
                Bounds local = sprite.bounds;
                Vector3 s = transform.lossyScale;
                Vector3 p = transform.position;
                return new Bounds(
                    new Vector3(p.x + local.center.x * s.x, p.y + local.center.y * s.y, p.z),
                    new Vector3(Math.Abs(local.size.x * s.x), Math.Abs(local.size.y * s.y), 0f));
            }
        }
    }

    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool isKinematic;
        public float gravityScale = 1f;
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;

        /// <summary>Sized to the object's sprite when added, as Unity does.</summary>
        internal abstract void FitToSprite();

        internal abstract void Shape(out Vector2 a, out Vector2 b, out float radius);

        internal bool OverlapPoint(Vector2 point)
        {
            Shape(out var a, out var b, out float r);
            return Distance(point, a, b) <= r;
        }

        internal bool Overlaps(Collider2D other)
        {
            Shape(out var a1, out var b1, out float r1);
            other.Shape(out var a2, out var b2, out float r2);
            float d = Math.Min(Math.Min(Distance(a1, a2, b2), Distance(b1, a2, b2)), Math.Min(Distance(a2, a1, b1), Distance(b2, a1, b1)));
            return d <= r1 + r2;
        }

        protected Vector2 SpriteSize()
        {
            var sr = GetComponent<SpriteRenderer>();
            return sr != null && sr.sprite != null ? (Vector2)sr.sprite.bounds.size : Vector2.one;
        }

        static float Distance(Vector2 p, Vector2 a, Vector2 b)
        {
            Vector2 ab = b - a;
            float len = ab.x * ab.x + ab.y * ab.y;
            float t = len == 0f ? 0f : Mathf.Clamp(((p.x - a.x) * ab.x + (p.y - a.y) * ab.y) / len, 0f, 1f);
            return Vector2.Distance(p, a + ab * t);
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override void FitToSprite()
        {
            Vector2 size = SpriteSize();
            radius = Math.Max(size.x, size.y) / 2f;
        }

        internal override void Shape(out Vector2 a, out Vector2 b, out float r)
        {
            Vector3 s = transform.lossyScale;
            a = b = transform.position;
            r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
        }
    }

    public sealed class CapsuleCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override void FitToSprite() => size = SpriteSize();

        internal override void Shape(out Vector2 a, out Vector2 b, out float r)
        {
            Vector3 s = transform.lossyScale;
            float w = Math.Abs(size.x * s.x), h = Math.Abs(size.y * s.y);
            Vector2 c = transform.position;
            // Unity's capsule has a direction setting; here the long axis is the longer side, so a
            // size of 1 by 3 gives a vertical segment 2 long with radius 0.5.
            Vector2 half = h >= w ? new Vector2(0f, (h - w) / 2f) : new Vector2((w - h) / 2f, 0f);
            a = c - half;
            b = c + half;
            r = Math.Min(w, h) / 2f;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        internal const float gravityY = -9.81f;

        static IEnumerable<Collider2D> At(Vector2 point) =>
            Engine.components.OfType<Collider2D>().Where(c => !c.isDestroyed && c.enabled && c.gameObject.activeInHierarchy && c.OverlapPoint(point));

        /// <summary>Only the zero direction is needed: the collider that holds the point.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => new RaycastHit2D { collider = At(origin).FirstOrDefault() };

        public static Collider2D[] OverlapPointAll(Vector2 point) => At(point).ToArray();
    }
}
