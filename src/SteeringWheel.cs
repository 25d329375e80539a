/*
 * Turns a wheel model by circular finger motion around its centre, and registers itself as the
 * shared SteeringWheel in Awake. A touch beginning on its collider is captured. Each frame the
 * change in the finger's angle around the wheel position is added to rotation, which is capped at
 * ±π and eases toward zero without a finger. Rotation exposes this as -1..1 with the sign flipped.
 */
using UnityEngine;
using fenladex.input;

public class SteeringWheel : BaseController
{
    public Transform SteeringWheelModel;

    public float WheelRadius = 2f;
    public Vector3 PositionOffset = new Vector3();
    public float ReturnToNeutralValue = .95f;

    Camera guiCamera;
    float rotation;
    float lastAngle;
    Collider collider;

    protected RaycastHit hitinfoHolder;

    void Awake()
    {
        Dependencies.Set<SteeringWheel>(this);
    }

    protected override void Start()
    {
        base.Start();
        guiCamera = GetComponentInParent<Camera>();
        collider = GetComponent<Collider>();
    }

    public float Rotation
    {
        get
        {
            // A quarter turn counterclockwise, rotation π/2, reads as -0.5.
            return -Mathf.Clamp(rotation / (Mathf.PI), -1f, 1f);
        }
    }


    public float OverrideRotation
    {
        set
        {
            rotation = value;
        }
    }

    public bool IsTouchOverWheel(Vector2 touchPos)
    {
        Ray ray = guiCamera.ScreenPointToRay(touchPos);
        return collider.Raycast(ray, out hitinfoHolder, 100);
    }

    // Update is called once per frame
    void Update()
    {
        // With controls disabled the method returns before easing, so the wheel holds its current
        // turn and captured finger.
        if (!ControlsAllowed)
        {
            return;
        }

        bool foundTouchOnWheel = false;
        for (int i = 0; i < touchInput.TouchCount; i++)
        {
            TouchInput.TouchPoint touchPoint = touchInput.Touches[i];
            if (touchPoint.Phase == TouchPhase.Began)
            {
                if (IsTouchOverWheel(touchPoint.Position))
                {
                    fingerId = touchPoint.FingerId;
                    foundTouchOnWheel = true;
                }

            }

            // Handles only the first touch carrying the captured finger, including one that just
            // began on the wheel, then stops scanning.
            if (touchPoint.FingerId == fingerId)
            {
                foundTouchOnWheel = true;
                Vector3 worldPos = guiCamera.ScreenToWorldPoint(touchPoint.Position);
                Vector3 dif = worldPos - transform.position;
                Vector2 fingerOffset = new Vector2(dif.x, dif.y);

                float angle = Mathf.Atan2(fingerOffset.y, fingerOffset.x);
                // On a touch's first frame the reference angle is the current one, so the touch
                // itself adds no turn.
                if (touchPoint.Phase == TouchPhase.Began)
                {
                    lastAngle = angle;
                }

                // Fingers within half of WheelRadius of the centre add no turn, but lastAngle
                // still updates, so nothing jumps when the finger moves back out.
                if (fingerOffset.magnitude > WheelRadius / 2)
                {
                    Debug.DrawLine(worldPos, transform.position, Color.red);
                    float difAngle = angle - lastAngle;

                    // Atan2 jumps between π and -π on the left side. Unwrapping keeps the step
                    // short: 3.0 to -3.0 is a raw -6.0 that becomes about 0.28.
                    if (difAngle > Mathf.PI)
                    {
                        difAngle -= Mathf.PI * 2;
                    }
                    else if (difAngle < -Mathf.PI)
                    {
                        difAngle = Mathf.PI * 2 + difAngle;
                    }

                    // Each frame adds at most half a radian.
                    difAngle = Mathf.Clamp(difAngle, -0.5f, 0.5f);

                    rotation += difAngle;
                }
                lastAngle = angle;

                if (rotation > Mathf.PI)
                {
                    rotation = Mathf.PI;
                }
                else if (rotation < -Mathf.PI)
                {
                    rotation = -Mathf.PI;
                }

                if (touchPoint.Phase == TouchPhase.Ended)
                {
                    fingerId = -1;
                }
                break;
            }

        }

        // A captured finger that no longer appears in this frame's touches is released.
        if (!foundTouchOnWheel)
        {
            fingerId = -1;
        }

        if (fingerId == -1)
        {
            // With the default 0.95 the wheel keeps 95% of its turn each frame, so 1.0 rad becomes
            // 0.95, then 0.9025.
            rotation *= ReturnToNeutralValue;
        }
        SteeringWheelModel.localRotation = Quaternion.Euler(new Vector3(0, 0, rotation * Mathf.Rad2Deg));
    }

}
