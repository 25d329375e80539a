/*
 * Tilt lever driven by a vertical drag from where a touch began on its collider. The angle is
 * shown as local X rotation, and Power reports it as a fraction with a dead zone. Once the finger
 * lifts or controls are disabled, the angle decays.
 */
using UnityEngine;
using fenladex.input;

[RequireComponent (typeof (Collider))]
public class JoyStick : BaseController {

	Camera guiCamera;
	Collider collider;
	float angle;
	Vector3 fingerDownAt;

	
	public float AngleMul = 5f;
	public float AngleLimits = 80f;

    /// <summary>
    /// Power is angle over AngleLimits, so ±80 maps to ±1. Magnitudes under 0.25 read as 0; an
    /// angle of 15 gives 0.1875 and so 0.
    /// </summary>
    public float Power { get {
			float power = angle / AngleLimits;
			if (Mathf.Abs(power) < .25f) {
				power = 0;
			}
			return power;
		}}
		
	// Use this for initialization
	protected override void Start () {
		base.Start();
		guiCamera = GetComponentInParent<Camera>();
		collider = GetComponent<Collider>();
		angle = 0;
		
		fingerId = -1;
	}
	
    public float OverrideAngle
    {
        set
        {
            angle = value;
        }
    }
    
    // Update is called once per frame
	void Update () {
		if (ControlsAllowed) {
			for ( int i=0; i < touchInput.TouchCount; i++) {
				TouchInput.TouchPoint touchPoint = touchInput.Touches[i];
				if (touchPoint.Phase == TouchPhase.Began) {
					Ray ray = guiCamera.ScreenPointToRay(touchPoint.Position);
					RaycastHit hitinfo;
					if (collider.Raycast(ray, out hitinfo, 100)) {
						fingerId = touchPoint.FingerId;
						fingerDownAt = touchPoint.Position;
					} 
					
				} else if (touchPoint.FingerId == fingerId) {
					
					Vector3 screenPos = touchPoint.Position;
					Vector3 dif = screenPos - fingerDownAt;
					
					// The drag is measured in screen heights: half a screen gives 0.5 × 5 = 2.5
					// degrees, kept within ±AngleLimits.
					angle = dif.y / Screen.height;
					angle *= AngleMul;
					angle = Mathf.Clamp(angle, -AngleLimits, AngleLimits);
				}
				
				if (touchPoint.Phase == TouchPhase.Ended && touchPoint.FingerId == fingerId) {
					fingerId = -1;
				}
			}
		} else {
			fingerId = -1;
		}
		
		if (fingerId == -1) {
			// With no finger the angle loses a quarter each frame, going 40, then 30, then 22.5.
			angle *= 0.75f;
		}
		
		transform.localRotation = Quaternion.Euler(angle, 0,0);
	}
	

	
	
}
