// Stand-in for the Unity engine's 2D physics, reduced to what the wheel needs: bodies that turn
// under AddForceAtPosition and slow down with angular drag, circle-bounded colliders on layers,
// and raycasts that hit the nearest of them.
using System;

namespace UnityEngine
{
	[Flags]
	public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezePosition = 3, FreezeRotation = 4, FreezeAll = 7 }

	public enum ForceMode2D { Force, Impulse }

	public class Rigidbody2D : Component
	{
		public float angularVelocity;
		public float angularDrag = 0.05f;
		public float inertia = 1f;
		public bool isKinematic;
		public RigidbodyConstraints2D constraints;
		float torque;

		/// <summary>
		/// Only the turning effect of the force is applied. Unlike Unity, which also pushes the
		/// body along the force, the body's position never changes here.
		/// </summary>
		public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode = ForceMode2D.Force)
		{
			Vector2 arm = position - (Vector2)transform.position;
			float t = arm.x * force.y - arm.y * force.x;
			if (mode == ForceMode2D.Impulse) angularVelocity += t / inertia * Mathf.Rad2Deg;
			else torque += t;
		}

		internal void Simulate(float dt)
		{
			if (isKinematic || (constraints & RigidbodyConstraints2D.FreezeRotation) != 0)
			{
				torque = 0f;
				return;
			}
			angularVelocity += torque / inertia * Mathf.Rad2Deg * dt;
			torque = 0f;
			angularVelocity *= 1f / (1f + dt * angularDrag);
			if (Math.Abs(angularVelocity) < 2f) angularVelocity = 0f;
			transform.localRotation = transform.localRotation * Quaternion.Euler(0, 0, angularVelocity * dt);
		}
	}

	public class Collider2D : Behaviour
	{
		public Vector2 offset;
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
	}

	public class HingeJoint2D : Component { }

	public class Collision2D
	{
		public Collider2D collider;
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point;
		public float distance;

		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public static class Physics2D
	{
		internal static void Simulate(float dt)
		{
			foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>()) body.Simulate(dt);
		}

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			RaycastHit2D best = new RaycastHit2D();
			best.distance = distance;
			Vector2 d = direction * (1f / direction.magnitude);
			// Only circle colliders are tested, unlike Unity's Raycast, which hits any 2D collider
			// shape.
			foreach (CircleCollider2D c in Object.FindObjectsOfType<CircleCollider2D>())
			{
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Vector2 center = c.transform.position + c.transform.rotation * c.offset;
				float r = c.radius * Math.Abs(c.transform.lossyScale.x);
				Vector2 toCenter = center - origin;
				float along = toCenter.x * d.x + toCenter.y * d.y;
				float missSquared = toCenter.x * toCenter.x + toCenter.y * toCenter.y - along * along;
				if (missSquared > r * r) continue;
				float hit = Math.Max(0f, along - (float)Math.Sqrt(r * r - missSquared));
				if (along + r < 0f || hit > best.distance || (best.collider != null && hit == best.distance)) continue;
				best.collider = c;
				best.distance = hit;
				best.point = origin + d * hit;
			}
			return best;
		}
	}
}
