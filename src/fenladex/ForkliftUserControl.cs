/*
 * Collects driver input on every physics step into an InputCollection and passes it to
 * ForkliftController.Move and the fork controller. The collected values also tilt the operator
 * model's fork stick and steering wheel. On PC it reads input axes, and a released axis eases back
 * to zero. On other platforms it reads keyboard axes plus on-screen pedals, a direction switch,
 * the fork joystick and an optional SteeringWheel. It registers itself in Awake so RagdollEffect
 * can read LastInput.
 */
using UnityEngine;

namespace fenladex {
	[RequireComponent (typeof (ForkliftController))]
	[RequireComponent (typeof (ForkliftForkController))]
	public class ForkliftUserControl : MonoBehaviour {
		public Pedal ThrottlePedal;
		public Pedal BreakPedal;

		public JoyStick ForkStick;
		public Switch DirectionSwitch;

		private ForkliftController forklift;
		private ForkliftForkController fork;
		private SteeringWheel steeringWheel;

		public Transform OperatorSteeringWheel;
		public Transform OperatorForkStick;

		GameSettings gameSettings;

		InputCollection input = new InputCollection (1);
		/// <summary>
		/// LastInput returns a copy of the struct, so callers cannot change the stored input.
		/// </summary>
		public InputCollection LastInput { get { return input; } }

		public struct InputCollection {
			public float Steer;
			public float Throttle;
			public float Brake;
			public float ForkVertical;
			public float ForkSide;
			public float Reversal;

			public InputCollection (float rev) {
				Reversal = rev;
				Steer = 0;
				Throttle = 0;
				Brake = 0;
				ForkVertical = 0;
				ForkSide = 0;
			}

			/// <summary>
			/// Reversal is left out of the clamp. Only PCInput calls Clamp, so summed mobile values
			/// can exceed ±1.
			/// </summary>
			public void Clamp () {
				Steer = Mathf.Clamp (Steer, -1, 1);
				Throttle = Mathf.Clamp (Throttle, -1, 1);
				Brake = Mathf.Clamp (Brake, -1, 1);
				ForkVertical = Mathf.Clamp (ForkVertical, -1, 1);
				ForkSide = Mathf.Clamp (ForkSide, -1, 1);
			}
		}

		private void Awake () {
			forklift = GetComponent<ForkliftController> ();
			fork = GetComponent<ForkliftForkController> ();
			Dependencies.Set<ForkliftUserControl> (this);
		}
			
		void Start () {
			gameSettings = Dependencies.Get<Persistent> ().SavedData.Settings;

			if (Dependencies.Has<SteeringWheel>()) {
				steeringWheel = Dependencies.Get<SteeringWheel>();
			}
		}

		void MobileInput () {
            input.Steer = Input.GetAxis("Horizontal");
            input.Throttle = Input.GetAxis("Vertical");
            input.Brake = Input.GetAxis("Jump");

            // Pedal power of 0.2 or less is ignored for braking.
            if (BreakPedal.Power > .2f) {
				input.Brake += BreakPedal.Power;
			}
			if (steeringWheel != null)
				input.Steer += steeringWheel.Rotation;

			// The switch chooses whether the throttle pedal drives forward or in reverse.
			if (DirectionSwitch.Status)
				input.Throttle += ThrottlePedal.Power;
			else
				input.Throttle -= ThrottlePedal.Power;

			input.ForkVertical = -ForkStick.Power * (float)gameSettings.ForkElevationReversal;
		}

		float DampInput (float input) {
			// Values move toward zero by 5 units per second and snap to zero within one step. With
			// a step of 0.02, damp is 0.1, and 0.35 goes to 0.25, 0.15, 0.05 and then 0.
			float damp = Time.deltaTime * 5;
			if (input > 0)
				input -= damp;
			else if (input < 0)
				input += damp;

			if (Mathf.Abs (input) < damp) {
				input = 0;
			}

			return input;
		}

		// A held axis gives its own value; once released, the last value eases back to zero.
		float AxisOrDamp (float last, float axis) {
			return axis != 0 ? axis : DampInput (last);
		}

		void PCInput () {
			input.Steer = AxisOrDamp (input.Steer, Input.GetAxis ("Horizontal"));
			input.Throttle = AxisOrDamp (input.Throttle, Input.GetAxis ("Vertical"));
			input.Brake = AxisOrDamp (input.Brake, Input.GetAxis ("Jump"));
			input.ForkVertical = AxisOrDamp (input.ForkVertical, -Input.GetAxis ("ForkVertical") * (float)gameSettings.ForkElevationReversal);
			input.ForkSide = AxisOrDamp (input.ForkSide, Input.GetAxis ("ForkSide"));
			input.Clamp ();
		}

		void FixedUpdate () {
			
			if (PlatformHelper.IsPC) {
				PCInput ();
			} else {
				MobileInput ();
			}

            forklift.Move(input.Steer, input.Throttle, input.Brake);
			fork.MoveVertical (input.ForkVertical);
			fork.MoveSideways (input.ForkSide);

			// The fork stick rests at 285 degrees and tilts ±20 degrees at full input. Full steer
			// turns the wheel ±180 degrees.
			OperatorForkStick.localRotation = Quaternion.Euler (285 + input.ForkVertical * 20, 0, 0);
			OperatorSteeringWheel.localRotation = Quaternion.Euler (0, (input.Steer) * 180, 0);
		}
	}
}
