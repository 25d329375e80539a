/*
 * Lays skid marks under a WheelCollider while its forward or sideways slip reaches SlipLimit.
 * Consecutive marks chain through skidmarkID, which resets to -1 once slipping stops, so the next
 * skid starts a new strip.
 */
using UnityEngine;

[RequireComponent (typeof(WheelCollider))]
public class WheelEffects : MonoBehaviour {
	public Skidmarks Skidmarks;
	public float	SlipLimit = 0.2f;
	Vector3	lastSkidPos;
	int		skidmarkID = -1;
	WheelCollider wheelCollider;

	void Start () {
		wheelCollider = GetComponent<WheelCollider> ();
	}
	
	void FixedUpdate () {
		WheelHit	hit;
		wheelCollider.GetGroundHit (out hit);
		if (Mathf.Abs (hit.forwardSlip) >= SlipLimit || Mathf.Abs (hit.sidewaysSlip) >= SlipLimit) {
			Vector3 pos = hit.point;

			// This skips points within about 0.07 units of the last mark.
			if ((pos - lastSkidPos).sqrMagnitude < 0.005f) {
				return;
			}

			if (hit.collider.tag == "MovingPlatform") {
				return;
			}
			lastSkidPos = pos;

			// Intensity grows with slip relative to the limit. Slip 0.4 against a 0.2 limit gives
			// 0.2, and the 0.5 cap is reached at five times the limit.
			float intensity = 0.1f * Mathf.Max (Mathf.Abs(hit.sidewaysSlip), Mathf.Abs (hit.forwardSlip)) / SlipLimit;
			intensity = Mathf.Clamp (intensity, 0, .5f);
			skidmarkID = Skidmarks.AddSkidMark (pos, Vector3.up, intensity, .1f, skidmarkID, transform.forward);
		} else {
			skidmarkID = -1;
		}
	}
}
