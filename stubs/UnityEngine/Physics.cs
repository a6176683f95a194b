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
	// Bodies joined to a moving body (see Joint) move with it as one: they share their momentum, forces and gravity by mass and keep their places to their connected bodies.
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
			Joint own = GetComponent<Joint>();
			if (own != null && own.connectedBody != null && !own.connectedBody.isKinematic)
				return;
			// this body and the moving bodies joined to it, each after its connected body, with their places to them
			List<Rigidbody> group = new List<Rigidbody> { this };
			List<Joint> joined = new List<Joint>();
			List<Vector3> offsets = new List<Vector3>();
			Joint[] joints = FindObjectsOfType<Joint>();
			for (int i = 0; i < group.Count; i++)
				foreach (Joint joint in joints)
				{
					Rigidbody body = joint.GetComponent<Rigidbody>();
					if (joint.connectedBody == group[i] && body != null && !body.isKinematic && !group.Contains(body))
					{
						group.Add(body);
						joined.Add(joint);
						offsets.Add(group[i].transform.InverseTransformPoint(body.position));
					}
				}
			float total = 0;
			Vector3 momentum = Vector3.zero;
			float lowest = float.MaxValue;
			foreach (Rigidbody body in group)
			{
				total += body.mass;
				momentum += body.mass * body.velocity + (body.m_Force + (body.useGravity ? body.mass * Physics.gravity : Vector3.zero)) * dt;
				body.m_Force = Vector3.zero;
				lowest = Mathf.Min(lowest, body.position.y);
			}
			velocity = momentum / total;
			velocity *= Mathf.Clamp01(1 - drag * dt);
			angularVelocity *= Mathf.Clamp01(1 - angularDrag * dt);
			if (lowest <= 0 && velocity.y < 0)
			{
				velocity = Vector3.zero;
				transform.position -= new Vector3(0, lowest, 0);
			}
			transform.position += velocity * dt;
			float turn = angularVelocity.magnitude * dt * Mathf.Rad2Deg;
			if (turn > 0) transform.rotation = Quaternion.AngleAxis(turn, angularVelocity) * transform.rotation;
			for (int i = 0; i < joined.Count; i++)
			{
				group[i + 1].velocity = velocity;
				group[i + 1].position = joined[i].connectedBody.transform.TransformPoint(offsets[i]);
			}
		}
	}

	// Joins its body to the connected body (see Rigidbody).
	public class Joint : Component
	{
		public Rigidbody connectedBody;
	}

	public class CharacterJoint : Joint { }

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
