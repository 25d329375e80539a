using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class PlatformRotating : MonoBehaviour {

    public AnimationCurve EaseCurve;

    public float InitDelay;
    public float RotationDuration = 1;
    public float RotationIdleTime = 2;

    float age = 0;
    int rotateCount = 0;
    float animationTime = 0;
    float rotateFrom = 0;
	
	Rigidbody body;

	// Use this for initialization
	void Start () {
        age = 0;
		body = GetComponent<Rigidbody>();
	}
	
	// Update is called once per frame
	void FixedUpdate () {
        age += Time.fixedDeltaTime;
        if (age > InitDelay)
        {
            animationTime += Time.fixedDeltaTime;
            // Each cycle turns 180 degrees about Z, shaped by EaseCurve, starting from the angle
            // left by the previous cycle.
            float t = Mathf.Clamp01(animationTime / RotationDuration);
            float rotateTo = EaseCurve.Evaluate(t) * 180;
            body.MoveRotation(Quaternion.Euler(0,0,rotateFrom + rotateTo));

            if (t == 1)
            {
                // A negative time holds t at 0 for RotationIdleTime before the next half-turn
                // begins.
                animationTime = -RotationIdleTime;
                rotateCount++;
                // The next half-turn starts from the angle this one ends on, so the turns add up.
                rotateFrom += rotateTo;
            }
            
        }
	}
}
