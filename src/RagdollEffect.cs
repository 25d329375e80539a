/*
 * Sways spine and neck bones against the object's acceleration, from Math3d.LinearAcceleration,
 * and updates only on steps where that call returns true. The negated acceleration, plus an upward
 * bias of 2, is taken into local space and scaled by AngleMul. It is clamped to twice AngleMax,
 * blended with the previous pose and then clamped to AngleMax. The neck also turns with the
 * steering input when a ForkliftUserControl is registered.
 */
using UnityEngine;
using fenladex;

public class RagdollEffect : MonoBehaviour {
	public Transform Spine1, Spine2, Neck;
	public Vector3 Gravity = new Vector3(0,-1,0);
	public Vector3 AngleMul = new Vector3(-45f, -45f, -45f);
	public Vector3 AngleMax = new Vector3(45f, 45f, 45f);
	public float Interpolation = 0.33f;

	Vector3 lastAngle;

	private ForkliftUserControl userControl;

	private void Start () {
		if (Dependencies.Has<ForkliftUserControl>()) {
			userControl = Dependencies.Get<ForkliftUserControl>();
		}
	}

	void FixedUpdate () {
		Vector3 pos = transform.position;
		Vector3 acceleration;
		if (Math3d.LinearAcceleration (out acceleration, pos, 6)) {
			acceleration += Vector3.up * 2f;
			Debug.DrawRay (pos, acceleration, Color.green);
			// Taking the negated value into local space makes the bones lean opposite to the
			// acceleration, relative to the body.
			Vector3 angle = transform.InverseTransformDirection(-acceleration);
			angle.x *= AngleMul.x;
			angle.y *= AngleMul.y;
			angle.z *= AngleMul.z;

			float amp = 2;
			angle.x = Mathf.Clamp(angle.x, -AngleMax.x*amp, AngleMax.x*amp);
			angle.y = Mathf.Clamp(angle.y, -AngleMax.y*amp, AngleMax.y*amp);
			angle.z = Mathf.Clamp(angle.z, -AngleMax.z*amp, AngleMax.z*amp);

			// Blending by 0.33 each step smooths the pose. For example, a target of -22.5 from a
			// rest of 0 gives -7.4 after one step.
			lastAngle = Vector3.Lerp (lastAngle, angle, Interpolation);
			lastAngle.x = Mathf.Clamp (lastAngle.x, -AngleMax.x, AngleMax.x);
			lastAngle.y = Mathf.Clamp (lastAngle.y, -AngleMax.y, AngleMax.y);
			lastAngle.z = Mathf.Clamp (lastAngle.z, -AngleMax.z, AngleMax.z);

			Spine1.localRotation = Quaternion.Euler (0, lastAngle.x, lastAngle.z);
			Spine2.localRotation = Quaternion.Euler (0, lastAngle.x, lastAngle.z);
			if (userControl != null) {
				// Full steer of ±1 turns the neck by ∓60 degrees.
				float sideAngle = - userControl.LastInput.Steer * 60;
				Neck.localRotation = Quaternion.Euler (sideAngle, -lastAngle.x*2, -lastAngle.z*2);
			}
		}
	}
}
