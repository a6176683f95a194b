// Stand-in for Unity's physics types (UnityEngine.Rigidbody, Collider, Physics, Collision), for running the game's scripts outside Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		internal static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();

		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
		{
			if (ignore) { ignored.Add((collider1, collider2)); ignored.Add((collider2, collider1)); }
			else { ignored.Remove((collider1, collider2)); ignored.Remove((collider2, collider1)); }
		}
	}

	// Moves by its velocity (and gravity and forces, unless kinematic) each fixed step; nothing collides, but a falling body stops on the floor at y 0.
	public class Rigidbody : Component
	{
		public float mass = 1;
		public float drag;
		public float angularDrag = 0.05f;
		public bool useGravity = true;
		public bool isKinematic;

		[NonSerialized] public Vector3 velocity;
		[NonSerialized] public Vector3 angularVelocity;
		[NonSerialized] private Vector3 m_Force;

		public Vector3 position { get => transform.position; set => transform.position = value; }

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			switch (mode)
			{
				case ForceMode.Force: m_Force += force; break;
				case ForceMode.Acceleration: m_Force += force * mass; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				case ForceMode.VelocityChange: velocity += force; break;
			}
		}
		public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddForce(new Vector3(x, y, z), mode);

		internal override void StandInFixedUpdate()
		{
			float dt = Time.fixedDeltaTime;
			if (isKinematic)
			{
				m_Force = Vector3.zero;
				return;
			}
			velocity += (m_Force / mass + (useGravity ? Physics.gravity : Vector3.zero)) * dt;
			m_Force = Vector3.zero;
			velocity *= Mathf.Clamp01(1 - drag * dt);
			angularVelocity *= Mathf.Clamp01(1 - angularDrag * dt);
			if (transform.position.y <= 0 && velocity.y < 0)
			{
				velocity.y = 0;
				transform.position = new Vector3(transform.position.x, 0, transform.position.z);
			}
			transform.position += velocity * dt;
			float turn = angularVelocity.magnitude * dt * Mathf.Rad2Deg;
			if (turn > 0) transform.rotation = Quaternion.AngleAxis(turn, angularVelocity) * transform.rotation;
		}
	}

	public class PhysicMaterial : Object
	{
		public PhysicMaterial() { }
		public PhysicMaterial(string name) { this.name = name; }
	}

	public class Collider : Component
	{
		[SerializeField] private bool m_Enabled = true;
		[SerializeField] private PhysicMaterial m_Material;

		public bool enabled { get => m_Enabled; set => m_Enabled = value; }
		// A collider always has a material; without one set it gets a default one.
		public PhysicMaterial material
		{
			get => m_Material != null ? m_Material : (m_Material = new PhysicMaterial("Default (Instance)"));
			set => m_Material = value;
		}
	}

	public class BoxCollider : Collider { }

	public class CapsuleCollider : Collider { }

	public class Collision
	{
		public Collider collider { get; }
	}
}
