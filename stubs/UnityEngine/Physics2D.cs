// Stand-in for Unity's 2D physics, plain: dynamic bodies fall with gravity, take forces and slow with their
// drag, circle and axis-aligned box colliders overlap into trigger and collision messages (Enter, Stay,
// Exit), a dynamic body is pushed out of a solid collider and loses its speed into it, and CircleCastAll
// finds the bodies along a ray. No rotation, joints or friction. Written from what src/ calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum RigidbodyType2D { Dynamic, Kinematic, Static }

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity;
		public float mass = 1f;
		public float gravityScale = 1f;
		public float drag;
		public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
		internal Vector2 force;

		public bool isKinematic
		{
			get => bodyType == RigidbodyType2D.Kinematic;
			set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic;
		}

		public void AddForce(Vector2 addedForce) => force += addedForce;
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;

		public Rigidbody2D attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody2D body = t.gameObject.GetComponent<Rigidbody2D>();
					if (body != null)
						return body;
				}
				return null;
			}
		}

		/// <summary>
		/// The centre is always the transform's position; Unity's Collider2D also adds its offset
		/// property, which this stub lacks.
		/// </summary>
		internal Vector2 center => transform.position;
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		/// <summary>
		/// Only the x scale enlarges the radius here, while Unity scales a circle by the larger of
		/// its x and y scale.
		/// </summary>
		internal float scaledRadius => radius * Mathf.Abs(transform.localScale.x);
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
		internal Vector2 half => new Vector2(size.x * Mathf.Abs(transform.localScale.x), size.y * Mathf.Abs(transform.localScale.y)) * 0.5f;
	}

	public class Collision2D
	{
		public GameObject gameObject;
		public Collider2D collider;
		public Vector2 relativeVelocity;
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Rigidbody2D rigidbody;
		public Vector2 point;
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0, -9.81f);
		const float contactTolerance = 0.01f;
		static Dictionary<(Collider2D, Collider2D), Vector2> contacts = new Dictionary<(Collider2D, Collider2D), Vector2>();

		internal static void Reset()
		{
			gravity = new Vector2(0, -9.81f);
			contacts.Clear();
		}

		static List<Collider2D> ActiveColliders() => Engine.objects.Where(o => o.activeInHierarchy)
			.SelectMany(o => o.components.OfType<Collider2D>()).Where(c => c.enabledValue).ToList();

		static bool Moves(Rigidbody2D body) => body != null && body.bodyType != RigidbodyType2D.Static;

		internal static void Step(float dt)
		{
			foreach (Rigidbody2D body in Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Rigidbody2D>()).ToList())
			{
				if (body.bodyType == RigidbodyType2D.Dynamic)
					body.velocity = (body.velocity + (gravity * body.gravityScale + body.force / body.mass) * dt) / (1f + body.drag * dt);
				if (body.bodyType != RigidbodyType2D.Static)
					body.transform.position += (Vector3)(body.velocity * dt);
				body.force = Vector2.zero;
			}

			List<Collider2D> colliders = ActiveColliders();
			var now = new Dictionary<(Collider2D, Collider2D), Vector2>();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider2D a = colliders[i], b = colliders[j];
					Rigidbody2D bodyA = a.attachedRigidbody, bodyB = b.attachedRigidbody;
					if ((bodyA != null && bodyA == bodyB) || (!Moves(bodyA) && !Moves(bodyB)))
						continue;
					if (!Overlap(a, b, out Vector2 normal, out float depth))
						continue;
					Vector2 relative = (bodyA != null ? bodyA.velocity : Vector2.zero) - (bodyB != null ? bodyB.velocity : Vector2.zero);
					if (!a.isTrigger && !b.isTrigger && depth > 0)
						Resolve(bodyA, bodyB, normal, depth);
					now[(a, b)] = relative;
				}
			}

			foreach (KeyValuePair<(Collider2D, Collider2D), Vector2> pair in now)
				Notify(pair.Key.Item1, pair.Key.Item2, contacts.ContainsKey(pair.Key) ? "Stay2D" : "Enter2D", pair.Value);
			foreach (KeyValuePair<(Collider2D, Collider2D), Vector2> pair in contacts)
			{
				if (!now.ContainsKey(pair.Key) && pair.Key.Item1 != null && pair.Key.Item2 != null)
					Notify(pair.Key.Item1, pair.Key.Item2, "Exit2D", pair.Value);
			}
			contacts = now;
		}

		static void Notify(Collider2D a, Collider2D b, string phase, Vector2 relativeVelocity)
		{
			bool trigger = a.isTrigger || b.isTrigger;
			Deliver(a, trigger ? "OnTrigger" + phase : "OnCollision" + phase,
				trigger ? b : (object)new Collision2D { gameObject = b.gameObject, collider = b, relativeVelocity = relativeVelocity });
			Deliver(b, trigger ? "OnTrigger" + phase : "OnCollision" + phase,
				trigger ? a : (object)new Collision2D { gameObject = a.gameObject, collider = a, relativeVelocity = -relativeVelocity });
		}

		// To the collider's object, and to its body's object when that is another one.
		static void Deliver(Collider2D self, string message, object argument)
		{
			Engine.Send(self.gameObject, message, argument);
			Rigidbody2D body = self.attachedRigidbody;
			if (body != null && body.gameObject != self.gameObject)
				Engine.Send(body.gameObject, message, argument);
		}

		static void Resolve(Rigidbody2D a, Rigidbody2D b, Vector2 normal, float depth)
		{
			bool aDynamic = a != null && a.bodyType == RigidbodyType2D.Dynamic;
			bool bDynamic = b != null && b.bodyType == RigidbodyType2D.Dynamic;
			float share = aDynamic && bDynamic ? 0.5f : 1f;
			if (aDynamic)
			{
				a.transform.position -= (Vector3)(normal * (depth * share));
				float into = Vector2.Dot(a.velocity, normal);
				if (into > 0)
					a.velocity -= normal * into;
			}
			if (bDynamic)
			{
				b.transform.position += (Vector3)(normal * (depth * share));
				float into = Vector2.Dot(b.velocity, -normal);
				if (into > 0)
					b.velocity += normal * into;
			}
		}

		// The normal points from a to b; depth is how far they overlap (a touch counts, slightly negative).
		static bool Overlap(Collider2D a, Collider2D b, out Vector2 normal, out float depth)
		{
			if (a is BoxCollider2D && b is CircleCollider2D)
			{
				bool hit = Overlap(b, a, out normal, out depth);
				normal = -normal;
				return hit;
			}
			Vector2 delta = b.center - a.center;
			if (a is CircleCollider2D circleA && b is CircleCollider2D circleB)
			{
				float distance = delta.magnitude;
				normal = distance > 0.0001f ? delta / distance : new Vector2(0, 1);
				depth = circleA.scaledRadius + circleB.scaledRadius - distance;
			}
			else if (a is CircleCollider2D circle && b is BoxCollider2D box)
			{
				Vector2 half = box.half;
				var closest = new Vector2(Mathf.Clamp(a.center.x, b.center.x - half.x, b.center.x + half.x), Mathf.Clamp(a.center.y, b.center.y - half.y, b.center.y + half.y));
				Vector2 toBox = closest - a.center;
				float distance = toBox.magnitude;
				if (distance > 0.0001f)
				{
					normal = toBox / distance;
					depth = circle.scaledRadius - distance;
				}
				else
					AxisOverlap(delta, half, new Vector2(circle.scaledRadius, circle.scaledRadius), out normal, out depth);
			}
			else
				AxisOverlap(delta, ((BoxCollider2D)a).half, ((BoxCollider2D)b).half, out normal, out depth);
			return depth > -contactTolerance;
		}

		static void AxisOverlap(Vector2 delta, Vector2 halfA, Vector2 halfB, out Vector2 normal, out float depth)
		{
			float overlapX = halfA.x + halfB.x - Math.Abs(delta.x);
			float overlapY = halfA.y + halfB.y - Math.Abs(delta.y);
			if (overlapX < overlapY)
			{
				normal = new Vector2(delta.x < 0 ? -1 : 1, 0);
				depth = overlapX;
			}
			else
			{
				normal = new Vector2(0, delta.y < 0 ? -1 : 1);
				depth = overlapY;
			}
		}

		// The colliders that lie within radius of the ray, nearest first, with the point where the ray meets them.
		public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction)
		{
			direction.Normalize();
			var hits = new List<(float, RaycastHit2D)>();
			foreach (Collider2D collider in ActiveColliders())
			{
				// A box is treated as a circle of its larger half-extent, so the cast can report
				// boxes that Unity's exact shape test would miss.
				float extent = collider is CircleCollider2D circle ? circle.scaledRadius : Math.Max(((BoxCollider2D)collider).half.x, ((BoxCollider2D)collider).half.y);
				float along = Vector2.Dot(collider.center - origin, direction);
				if (along < -extent || (collider.center - (origin + direction * along)).magnitude > radius + extent)
					continue;
				float distance = Math.Max(along - extent, 0);
				// The point lies on the ray, short of the collider's centre by its extent; Unity's
				// point is where the swept circle meets the collider's surface.
				hits.Add((distance, new RaycastHit2D { collider = collider, rigidbody = collider.attachedRigidbody, point = origin + direction * distance }));
			}
			return hits.OrderBy(h => h.Item1).Select(h => h.Item2).ToArray();
		}
	}
}
