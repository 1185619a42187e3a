// Stand-in for Unity's Rigidbody2D: nothing is simulated; it keeps its values and forces change the velocity.
namespace UnityEngine
{
	public enum ForceMode2D { Force = 0, Impulse = 1 }

	public class Rigidbody2D : Component
	{
		public Vector2 velocity { get; set; }
		/// <summary>Degrees per second, as in Unity.</summary>
		public float angularVelocity { get; set; }
		public bool isKinematic { get; set; }
		public float gravityScale { get; set; } = 1f;
		public float mass { get; set; } = 1f;

		// Force: v += F/m * fixedDeltaTime; Impulse: v += F/m. Kinematic bodies ignore forces, as in Unity.
		float Step(ForceMode2D mode) { return mode == ForceMode2D.Impulse ? 1f : Time.fixedDeltaTime; }

		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
		{
			if (isKinematic) return;
			velocity = velocity + force * (Step(mode) / mass);
		}

		/// <summary>Turns the force by the body's z angle only (2D physics ignores x/y rotation).</summary>
		public void AddRelativeForce(Vector2 relativeForce, ForceMode2D mode = ForceMode2D.Force)
		{
			AddForce(Rotate(relativeForce, transform.eulerAngles.z), mode);
		}

		/// <summary>The linear part only; no rotation is simulated.</summary>
		public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode = ForceMode2D.Force)
		{
			AddForce(force, mode);
		}

		/// <summary>The body's inertia is taken as its mass.</summary>
		public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
		{
			if (isKinematic) return;
			angularVelocity += torque / mass * Mathf.Rad2Deg * Step(mode);
		}

		/// <summary>Velocity of a point given in the body's local space: v + w x r.</summary>
		public Vector2 GetRelativePointVelocity(Vector2 relativePoint)
		{
			Vector2 r = Rotate(relativePoint, transform.eulerAngles.z);
			float w = angularVelocity * Mathf.Deg2Rad;
			return velocity + new Vector2(-w * r.y, w * r.x);
		}

		internal static Vector2 Rotate(Vector2 v, float degrees)
		{
			float a = degrees * Mathf.Deg2Rad, c = Mathf.Cos(a), s = Mathf.Sin(a);
			return new Vector2(v.x * c - v.y * s, v.x * s + v.y * c);
		}
	}
}
