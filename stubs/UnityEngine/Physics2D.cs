// Stand-in for the Unity engine (not Unity itself): 2D box triggers and rigidbody velocity, stepped at the
// fixed time step. Boxes are axis-aligned around the object's position; there is no gravity or collision
// response, only trigger enter and exit.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        internal virtual Vector2 Size => new Vector2(0f, 0f);

        internal bool Overlaps(Collider2D other)
        {
            Vector3 a = transform.position, b = other.transform.position;
            // Overlap uses only position and size, while Unity also applies the collider's offset
            // and the object's scale. Colliders other than boxes have zero size here, so they
            // never overlap.
            return System.Math.Abs(a.x - b.x) * 2f < Size.x + other.Size.x && System.Math.Abs(a.y - b.y) * 2f < Size.y + other.Size.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);
        internal override Vector2 Size => size;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    public static class Physics2D
    {
        internal static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Step()
        {
            foreach (Rigidbody2D rb in Host.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Rigidbody2D>().ToArray())
                if (rb.velocity.x != 0f || rb.velocity.y != 0f)
                    rb.transform.position += (Vector3)rb.velocity * Time.fixedDeltaTime;

            Collider2D[] colliders = Host.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components)
                                                 .OfType<Collider2D>().Where(c => c.enabled).ToArray();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if ((a.isTrigger || b.isTrigger) && (a.GetComponent<Rigidbody2D>() != null || b.GetComponent<Rigidbody2D>() != null)
                        && a.gameObject != b.gameObject && a.Overlaps(b))
                        now.Add((a, b));
                }
            foreach (var (a, b) in touching.Where(p => !now.Contains(p)).ToArray()) Tell("OnTriggerExit2D", a, b);
            foreach (var (a, b) in now.Where(p => !touching.Contains(p)).ToArray()) Tell("OnTriggerEnter2D", a, b);
            touching = now;
        }

        static void Tell(string message, Collider2D a, Collider2D b)
        {
            if (a != null) a.SendMessage(message, b);
            if (b != null) b.SendMessage(message, a);
        }
    }
}
