/*
 * Pedal that tilts under a held finger. A touch beginning on its collider is captured, and while
 * held, the pedal eases toward an angle set by the finger's world height against a point just
 * above the collider centre. Power maps the angle from UpAngle to DownAngle onto 0 to 1. Without a
 * captured finger, the pedal eases back to UpAngle.
 */
using UnityEngine;
using fenladex.input;

[RequireComponent (typeof (Collider))]
public class Pedal : BaseController {

	Camera guiCamera;
	Collider collider;
	float angle;

    public float UpAngle = -25f;
    public float DownAngle = 25f;
    public float WorldSpaceMul = 75f;
    public float WorldSpaceOffset = 0.5f;

	// Use this for initialization
	protected override void Start () {
		base.Start();

		guiCamera = GetComponentInParent<Camera>();
		collider = GetComponent<Collider>();
		angle = UpAngle;
		
		fingerId = -1;
	}
	
    public float Power
    {
        get {
            // With the defaults -25 and 25, an angle of 0 gives 25 / 50 = 0.5.
            return (angle - UpAngle) / (DownAngle - UpAngle);
        }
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
		// Stays false unless a touch this frame began on the pedal or carries the captured finger,
		// so a finger missing from this frame's touches also releases the pedal below.
		bool foundTouchOnPedal = false;
		if (ControlsAllowed) {
			for ( int i=0; i < touchInput.TouchCount; i++) {
				TouchInput.TouchPoint touchPoint = touchInput.Touches[i];
				if (touchPoint.Phase == TouchPhase.Began) {
					Ray ray = guiCamera.ScreenPointToRay(touchPoint.Position);
					RaycastHit hitinfo;
					if (collider.Raycast(ray, out hitinfo, 100)) {
						fingerId = touchPoint.FingerId;
						foundTouchOnPedal = true;
					} 
					
				} else if (touchPoint.FingerId == fingerId) {
					foundTouchOnPedal = true;
					
					Vector3 worldPos = guiCamera.ScreenToWorldPoint(touchPoint.Position);

					Vector3 colliderCenter = collider.bounds.center;
					colliderCenter += Vector3.up * WorldSpaceOffset;
					
					Debug.DrawLine( worldPos, colliderCenter, Color.red);
					
					// A finger 0.2 world units above the reference point gives 0.2 × 75 = 15
					// degrees, clamped to the UpAngle..DownAngle range.
					float newAngle = worldPos.y - colliderCenter.y;
					
					newAngle *= WorldSpaceMul;
					newAngle = Mathf.Clamp(newAngle, UpAngle, DownAngle);
					
					// Moves 30% of the way toward the target each frame.
					angle = Mathf.Lerp(angle, newAngle, 0.3f);
				}
				
				if (touchPoint.Phase == TouchPhase.Ended && touchPoint.FingerId == fingerId) {
					fingerId = -1;
				}
				
				
				
			}
			
		}

		if (!foundTouchOnPedal) {
			fingerId = -1;
		}
		
		if (fingerId == -1) {
			// Closes 20% of the remaining gap to UpAngle each frame.
			angle = Mathf.Lerp( angle, UpAngle, 0.2f);
		}
		transform.localRotation = Quaternion.Euler(angle, 0,0);
	}
	

	
	
}
