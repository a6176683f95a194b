using System;
using UnityEngine;

/// <summary>
/// One recorded transform: a ring buffer of Defs.recordFrames poses, and the pose saved while a
/// replay shows.
/// </summary>
public class RecordObject {

	[Flags]
	public enum RecordFlags {
		RecordDefaults = 0,
		SavePhysics = 1,
		RecordSpriteRendererActive = 2
	}

	public Transform transform;
	public SpriteRenderer spriteRenderer;
	public RecordFlags recordFlags;
	public Vector3[] position;
	public Quaternion[] rotation;
	public bool[] spriteRendererActive;
	public Vector3 savedPosition;
	public Quaternion savedRotation;
	public Vector3 savedPhysicsVelocity;
	public Vector3 savedPhysicsAngularVelocity;

	public RecordObject () {
		position = new Vector3[Defs.recordFrames];
		rotation = new Quaternion[Defs.recordFrames];
	}
}
