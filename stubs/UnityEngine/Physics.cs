// Stands in for Unity's physics (PhysX): Rigidbody integrates forces and velocities into its transform each
// fixed step, FixedJoint holds a body to another; there are no colliders.
namespace UnityEngine
{
	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		/// <summary>One fixed step, called by the core after the FixedUpdates: bodies move, then joints hold.</summary>
		internal static void Step(float dt)
		{
			foreach (Rigidbody rb in Engine.All<Rigidbody>())
				if (rb.gameObject.activeInHierarchy) rb.Integrate(dt);
			foreach (FixedJoint j in Engine.All<FixedJoint>())
				if (j.gameObject.activeInHierarchy) j.Hold();
		}
	}

	public class Rigidbody : Component
	{
		Vector3 v, w;
		Vector3 accel, dv;   // pending until the next step: acceleration over it, and an instant velocity change
		bool sleeping;

		public float mass = 1f;
		public float drag = 0f;
		public float angularDrag = 0.05f;
		public bool useGravity = false;   // off unless a scene turns it on (Unity's default is on)
		public bool isKinematic;
		public float maxAngularVelocity = 7f;

		public Vector3 velocity { get => v; set { v = value; sleeping = false; } }
		/// <summary>World-space spin in radians per second.</summary>
		public Vector3 angularVelocity { get => w; set { w = value; sleeping = false; } }

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode)
		{
			float m = mass > 0f ? mass : 1f;
			switch (mode)
			{
				case ForceMode.Force: accel += force / m; break;
				case ForceMode.Acceleration: accel += force; break;
				case ForceMode.Impulse: dv += force / m; break;
				default: dv += force; break;
			}
			sleeping = false;
		}

		public void Sleep() { accel = Vector3.zero; dv = Vector3.zero; sleeping = true; }

		internal void Integrate(float dt)
		{
			if (isKinematic || sleeping) { accel = dv = Vector3.zero; return; }
			v += accel * dt + dv;
			if (useGravity) v += Physics.gravity * dt;
			accel = dv = Vector3.zero;
			v *= Mathf.Clamp01(1f - drag * dt);
			w *= Mathf.Clamp01(1f - angularDrag * dt);
			if (w.magnitude > maxAngularVelocity) w = w.normalized * maxAngularVelocity;
			Transform t = transform;
			t.position += v * dt;
			float angle = w.magnitude * dt * Mathf.Rad2Deg;
			if (angle > 0f) t.rotation = Quaternion.AngleAxis(angle, w.normalized) * t.rotation;
		}
	}

	[RequireComponent(typeof(Rigidbody))]
	public class Joint : Component
	{
		Rigidbody connected;
		internal bool hasOffset;
		internal Vector3 offset;      // own position in the connected body's frame (or world)
		internal Quaternion turn;     // own rotation relative to the connected body's

		/// <summary>The body held to; null holds to the world. Setting it takes the current offset.</summary>
		public Rigidbody connectedBody
		{
			get => connected;
			set { connected = value; TakeOffset(); }
		}

		internal void TakeOffset()
		{
			hasOffset = false;
			if (GetComponent<Rigidbody>() == null) return;
			Transform t = transform;
			if (connected != null)
			{
				Quaternion inv = Quaternion.Inverse(connected.transform.rotation);
				offset = inv * (t.position - connected.transform.position);
				turn = inv * t.rotation;
			}
			else { offset = t.position; turn = t.rotation; }
			hasOffset = true;
		}
	}

	public class FixedJoint : Joint
	{
		/// <summary>Puts its body back where the connection put it and gives it the connected body's motion.</summary>
		internal void Hold()
		{
			Rigidbody body = GetComponent<Rigidbody>();
			if (body == null || body.isKinematic) return;
			if (connectedBody == null && (object)connectedBody != null) return;   // connected body destroyed
			if (!hasOffset) TakeOffset();
			Transform t = transform;
			if (connectedBody != null)
			{
				Transform c = connectedBody.transform;
				t.position = c.position + c.rotation * offset;
				t.rotation = c.rotation * turn;
				body.velocity = connectedBody.velocity;
				body.angularVelocity = connectedBody.angularVelocity;
			}
			else
			{
				t.position = offset;
				t.rotation = turn;
				body.velocity = Vector3.zero;
				body.angularVelocity = Vector3.zero;
			}
		}
	}
}
