// A stand-in for the engine: a plain 2D box physics, enough for the game's Pong matches.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 linearVelocity;
        public bool simulated = true;
        // Moved only by MovePosition.
        public bool isKinematic;

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public void MovePosition(Vector2 target)
        {
            position = target;
        }
    }

    public abstract class Collider2D : Component
    {
        public bool isTrigger;
        public abstract Bounds bounds { get; }

        internal bool TakesPart
        {
            get
            {
                var body = GetComponent<Rigidbody2D>();
                return gameObject.activeInHierarchy && (!body || body.simulated);
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        public override Bounds bounds
        {
            get { return new Bounds(transform.position, size); }
        }
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
    }

    public class Collision2D
    {
        internal ContactPoint2D contact;
        public Collider2D collider { get; internal set; }

        public ContactPoint2D GetContact(int index)
        {
            // The index is ignored and the one contact is returned, unlike Unity, which returns
            // the contact at that index.
            return contact;
        }
    }

    static class Physics2D
    {
        static readonly HashSet<(Collider2D, Collider2D)> triggerOverlaps = new HashSet<(Collider2D, Collider2D)>();

        // One fixed step: each moving body moves, then is checked against every other collider.
        internal static void Simulate(float dt)
        {
            var colliders = SceneManager.objects.SelectMany(go => go.components.OfType<Collider2D>()).ToList();
            var bodies = SceneManager.objects.SelectMany(go => go.components.OfType<Rigidbody2D>()).ToList();
            foreach (var body in bodies)
            {
                if (body.isKinematic || !body.simulated || !body.gameObject.activeInHierarchy) continue;
                body.position = new Vector2(body.position.x + body.linearVelocity.x * dt, body.position.y + body.linearVelocity.y * dt);
                var own = body.GetComponent<Collider2D>();
                foreach (var other in colliders)
                {
                    if (!own || !own.TakesPart) break;
                    if (other != own && other.TakesPart) Check(body, own, other);
                }
            }
        }

        static void Check(Rigidbody2D body, Collider2D own, Collider2D other)
        {
            Bounds a = own.bounds, b = other.bounds;
            float overlapX = (a.size.x + b.size.x) * 0.5f - System.MathF.Abs(a.center.x - b.center.x);
            float overlapY = (a.size.y + b.size.y) * 0.5f - System.MathF.Abs(a.center.y - b.center.y);
            bool overlapping = overlapX > 0f && overlapY > 0f;

            if (own.isTrigger || other.isTrigger)
            {
                // Leaving a trigger only forgets the pair; no OnTriggerExit2D is sent here, unlike
                // Unity.
                if (!overlapping) triggerOverlaps.Remove((own, other));
                else if (triggerOverlaps.Add((own, other)))
                {
                    own.gameObject.Send("OnTriggerEnter2D", other);
                    other.gameObject.Send("OnTriggerEnter2D", own);
                }
                return;
            }
            if (!overlapping) return;

            // Pushed out along the axis of least overlap; the velocity into the other is reversed.
            var velocity = body.linearVelocity;
            var contact = new ContactPoint2D();
            if (overlapX < overlapY)
            {
                float side = a.center.x < b.center.x ? -1f : 1f;
                body.position = new Vector2(a.center.x + side * overlapX, a.center.y);
                // The velocity component into the other collider is always flipped, a full bounce,
                // while Unity with its default material has no bounce.
                if (velocity.x * side < 0f) velocity.x = -velocity.x;
                contact.point = new Vector2(b.center.x + side * b.size.x * 0.5f, Mathf.Clamp(a.center.y, b.center.y - b.size.y * 0.5f, b.center.y + b.size.y * 0.5f));
            }
            else
            {
                float side = a.center.y < b.center.y ? -1f : 1f;
                body.position = new Vector2(a.center.x, a.center.y + side * overlapY);
                if (velocity.y * side < 0f) velocity.y = -velocity.y;
                contact.point = new Vector2(Mathf.Clamp(a.center.x, b.center.x - b.size.x * 0.5f, b.center.x + b.size.x * 0.5f), b.center.y + side * b.size.y * 0.5f);
            }
            body.linearVelocity = velocity;
            own.gameObject.Send("OnCollisionEnter2D", new Collision2D { collider = other, contact = contact });
            other.gameObject.Send("OnCollisionEnter2D", new Collision2D { collider = own, contact = contact });
        }

        internal static void Clear()
        {
            triggerOverlaps.Clear();
        }
    }
}
