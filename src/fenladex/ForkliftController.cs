using System;
using System.Collections;
using UnityEngine;

namespace fenladex
{
	public class ForkliftController : MonoBehaviour
	{
		[SerializeField]
		private CarDriveType CarDriveType = CarDriveType.FourWheelDrive;
		[SerializeField]
		private WheelCollider[] WheelColliders = new WheelCollider[4];
		[SerializeField]
		private GameObject[] WheelMeshes = new GameObject[4];
		[SerializeField]
		private Transform centerOfMassOffset;
		[Range(0, 1)]
		[SerializeField]
		private float SteerHelper = 0.5f; // 0 is raw physics , 1 the car will grip in the direction it is facing
		[SerializeField]
		private float FullTorqueOverAllWheels = 1000;
		[SerializeField]
		private float MaxHandbrakeTorque = 50000f;
		[SerializeField]
		private float MaximumSteerAngle;
		[SerializeField]
		private float basebrakeTorque = 400f;
		[SerializeField]
		private float Topspeed = 200;
		[SerializeField]
		private SpeedType SpeedType;

		public float TorqueMul = 1f;

		private Quaternion[] wheelMeshLocalRotations;
		private Vector3 prevpos;
		private Vector3 pos;
		private float steerAngle;
		private float oldRotation;
		private float engineTorque;
		private Rigidbody body;
		private const float reversingThreshold = 0.01f;	//this represents the velocity in m/s a car has to be going backwards to be actually going backwards

		public bool Skidding { get; private set; }
		public float CurrentSteerAngle { get { return steerAngle; } }
		/// <summary>
		/// Converts m/s to mph with a factor of 2.2369363, or to km/h with 3.6.
		/// </summary>
		public float CurrentSpeed { get { return SpeedType == SpeedType.MPH ? body.velocity.magnitude * 2.2369363f : body.velocity.magnitude * 3.6f; } }
		public float MaxSpeed { get { return Topspeed; } }
		public float Revs { get; private set; }
		public float AccelInput { get; private set; }

		public float AvgWheelRPM
		{
			get
			{
				float sum = 0f;
				for (int i = 0; i < WheelColliders.Length; ++i)
					sum += WheelColliders[i].rpm;
				return sum / WheelColliders.Length;
			}
		}

		// Use this for initialization
		IEnumerator Start()
		{
			body = GetComponent<Rigidbody>();
			wheelMeshLocalRotations = new Quaternion[4];
			for (int i = 0; i < 4; ++i)
				wheelMeshLocalRotations[i] = WheelMeshes[i].transform.localRotation;

			yield return null;

            body.centerOfMass = centerOfMassOffset.localPosition;

            // ApplyDrive splits it over the driven wheels.
            engineTorque = FullTorqueOverAllWheels;
		}
		
		public void Move(float steering, float accel, float handbrake)
		{
			// Steering is negated, so positive input turns the wheels the opposite way.
			steering = -Mathf.Clamp(steering, -1, 1);
			AccelInput = Mathf.Clamp(accel, -1, 1);
			handbrake = Mathf.Clamp(handbrake, 0, 1);

			steerAngle = steering * MaximumSteerAngle;
			// Index 2 and, when present, index 3 are the steered wheels.
			WheelColliders[2].steerAngle = steerAngle;
			if (WheelColliders.Length > 3)
				WheelColliders[3].steerAngle = steerAngle;

			float brake = 0;
			// Near-zero throttle applies the base brake, so the truck slows by itself.
			if (Mathf.Abs(accel) < 0.1f)
				brake = basebrakeTorque;
			if (handbrake > 0f) //handbrake adds to normal brake
				brake += handbrake * MaxHandbrakeTorque;

			for (int i = 0; i < WheelColliders.Length; i++)
				WheelColliders[i].brakeTorque = brake;

			// Order matters: velocity is realigned, then torque is applied, then speed is capped,
			// so the cap sees the final velocity.
			SteerHelperDo();
			ApplyDrive(AccelInput);
			CapSpeed();

			// Wheel meshes copy each collider's simulated pose every call.
			for (int i = 0; i < WheelColliders.Length; i++)
			{
                Quaternion colliderRotation;
                Vector3 colliderPosition;
                WheelColliders[i].GetWorldPose(out colliderPosition, out colliderRotation);
				WheelMeshes[i].transform.position = colliderPosition;
				WheelMeshes[i].transform.rotation = colliderRotation;
			}
		}

		private void CapSpeed()
		{
			float speed = body.velocity.magnitude;
			switch (SpeedType)
			{
				case SpeedType.MPH:
					speed *= 2.2369363f;
					if (speed > Topspeed)
						body.velocity = (Topspeed / 2.2369363f) * body.velocity.normalized;
					break;

				case SpeedType.KPH:
					speed *= 3.6f;
					if (speed > Topspeed)
						body.velocity = (Topspeed / 3.6f) * body.velocity.normalized;
					break;
			}
		}

		private void ApplyDrive(float accel)
		{
			switch (CarDriveType)
			{
				case CarDriveType.FourWheelDrive:
					float perMotorTorque = accel * (engineTorque / 4f);
					// Assumes four wheel colliders; the rear-wheel case also indexes 3.
					for (int i = 0; i < 4; ++i)
						WheelColliders[i].motorTorque = perMotorTorque * TorqueMul;
					break;

				case CarDriveType.FrontWheelDrive:
					perMotorTorque = accel * (engineTorque / 2f);
					WheelColliders[0].motorTorque = WheelColliders[1].motorTorque = perMotorTorque * TorqueMul;
					break;

				case CarDriveType.RearWheelDrive:
					perMotorTorque = accel * (engineTorque / 2f);
					WheelColliders[2].motorTorque = WheelColliders[3].motorTorque = perMotorTorque * TorqueMul;
					break;
			}
		}

		private void SteerHelperDo()
		{
			//this piece of code helps the car keep in its original horizontal direction, so the steering doesnt have to actually "steer" but just increases the cars angle in the direction of the travel
			for (int i = 0; i < 4; ++i)
			{
				WheelHit wheelhit;
				WheelColliders[i].GetGroundHit(out wheelhit);
				// One airborne wheel skips realignment, and oldRotation is not updated in that
				// case.
				if (wheelhit.normal == Vector3.zero)
					return; //wheels arent on the ground so dont realign the rigidbody velocity
			}

			//if the car has turned by less than 10 degrees since the last step
			if (Mathf.Abs(oldRotation - transform.eulerAngles.y) < 10f)
			{
				//rotate it back to be with the car
				var turnadjust = (transform.eulerAngles.y - oldRotation) * SteerHelper;
				Quaternion velRotation = Quaternion.AngleAxis(turnadjust, Vector3.up);
				body.velocity = velRotation * body.velocity;
			}
			oldRotation = transform.eulerAngles.y;
		}
	}
}
