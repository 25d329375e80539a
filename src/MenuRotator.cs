/*
 * Turns touch drags on this object into a rotation value fed, negated, to PhysicsRotator. A touch
 * that begins on this object's collider and not over UI is tracked. Each frame, its hit point on
 * the ground plane gives an angle around the object, and the change in that angle since the last
 * frame becomes the angular velocity. After release the velocity decays by Dampening. Once 1.75
 * seconds pass, the velocity eases toward IdleAngularVelocity.
 */
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;

public class MenuRotator : MonoBehaviour
{
    public float SwipeCenterRadius = 0.2f;
    public float Dampening = 0.97f;
    public float WheelRadius = 3.0f;
    public float AngularVelocityLimits = 0.1f;
    public float IdleAngularVelocity = 0.02f;

    PhysicsRotator physRot;

    fenladex.input.TouchInput touchInput;
    Vector2 touchDownAt;
    float lastAngle;
    float rotation;
    float angularVelocity;
    Collider collider;
    /// <summary>
    /// -1 means no finger is tracked; touches are matched by FingerId.
    /// </summary>
    int fingerId = -1;
    float timeSinceRotation;

    Plane plane;
    Rewired.Player player;

    void Start()
    {
        this.physRot = GetComponent<PhysicsRotator>();
        this.collider = GetComponent<Collider>();
        this.touchInput = Dependencies.Get<fenladex.input.TouchInput>();
        this.plane = new Plane(Vector3.up, Vector3.zero);

        this.angularVelocity = IdleAngularVelocity;
        // Starting far above 1.75 makes the idle spin apply from the first frame.
        this.timeSinceRotation = 100;
    }

    void Update()
    {
        var cam = Camera.main;

        for (int i = 0; i < this.touchInput.TouchCount; ++i)
        {
            var t = this.touchInput.Touches[i];

            if (t.Phase == TouchPhase.Began)
            {
                var ray = cam.ScreenPointToRay(t.Position);
                RaycastHit hit;
                var isOverUi = EventSystem.current.IsPointerOverGameObject(t.FingerId);
                if (this.collider.Raycast(ray, out hit, 100f) && !isOverUi)
                {
                    this.fingerId = t.FingerId;
                }
            }

            if (t.FingerId != this.fingerId)
                continue;

            var ray2 = cam.ScreenPointToRay(t.Position);

            float enter;
            if (plane.Raycast(ray2, out enter))
            {
                Vector3 rayHitPoint = ray2.origin + ray2.direction * enter;

                var diff = rayHitPoint - this.transform.position;
                var v2 = new Vector2(diff.x, diff.z);
                var angle = Mathf.Atan2(v2.y, v2.x);

                if (t.Phase == TouchPhase.Began)
                {
                    this.lastAngle = angle;
                }
                // Near the pivot the angle changes sharply with small moves, so hits within a
                // tenth of WheelRadius leave the velocity unchanged.
                if (v2.magnitude > this.WheelRadius * 0.1f && t.Phase != TouchPhase.Canceled)
                {
                    Debug.DrawLine(rayHitPoint, this.transform.position, Color.red, 0.1f);
                    // Wrapped to the shortest turn, as Atan2 jumps by 2*PI at +/-PI.
                    this.angularVelocity = Mathf.Repeat(angle - this.lastAngle + Mathf.PI, Mathf.PI * 2) - Mathf.PI;
                    // Example: lastAngle 3.1 and angle -3.1 give a raw step of -6.2, which wraps
                    // to about 0.08 radians. The clamp then keeps each step within
                    // ±AngularVelocityLimits per frame.
                    this.angularVelocity = Mathf.Clamp(this.angularVelocity, -this.AngularVelocityLimits, this.AngularVelocityLimits);
                }
                this.lastAngle = angle;
            }


            if (t.Phase == TouchPhase.Canceled || t.Phase == TouchPhase.Ended)
                this.fingerId = -1;


            // Reached only for the tracked finger, and the break means at most one touch is
            // handled per frame.
            this.timeSinceRotation = 0.0f;
            break;
        }

        if (this.timeSinceRotation > 1.75f)
            this.angularVelocity = Mathf.Lerp(this.angularVelocity, this.IdleAngularVelocity, Time.deltaTime * 0.75f);
        else
            if (fingerId == -1)
            {
                // Momentum phase: the timer runs only after the finger lifts.
                this.angularVelocity *= Dampening;
                this.timeSinceRotation += Time.deltaTime;
            }


        this.rotation += angularVelocity;

        this.physRot.Rotation = -this.rotation;
    }
}
