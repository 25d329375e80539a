/*
 * Spins its rigidbody about world Y on each physics step. Rotation is held in radians and
 * converted to degrees, and AutoRotation adds RotationSpeed each step, so 0.7 rad is about 40
 * degrees.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class PhysicsRotator : MonoBehaviour {

    public bool AutoRotation;
	public float Rotation = 1;
	public float RotationSpeed = 0.7f;
	
    Quaternion quat;
    Rigidbody body;

	// Use this for initialization
	void Start () {
		quat = new Quaternion();
		body = GetComponent<Rigidbody>();
	}
	
	// Update is called once per frame
	void FixedUpdate () {
		if (AutoRotation) {
            Rotation += RotationSpeed;
		}
		quat.eulerAngles = new Vector3(0, Rotation * Mathf.Rad2Deg, 0);
		body.MoveRotation(quat);
	}
}
