/*
 * Moves toward a point at CameraOffset in the fork's local space, and looks at the fork tip.
 */
using UnityEngine;
using fenladex;
using UnityEngine.Assertions;

public class ForkCamera : CameraController
{
    private Player player;

    public float EaseDistThreshold = 0.1F;
    public Vector3 CameraOffset = new Vector3(-1, 2, 0.5f);

    private void Start()
    {
        player = Dependencies.Get<Player>();
    }

    private void LateUpdate() {
        var target = player.Fork.transform.TransformPoint(CameraOffset);

        // Outside the threshold, the camera lerps 5·deltaTime of the gap (about 8% at 60 fps);
        // inside it, the camera snaps to the target so the approach ends.
        if ((target - this.transform.position).sqrMagnitude > EaseDistThreshold*EaseDistThreshold )
        {
            transform.position = Vector3.Lerp(this.transform.position, target, Time.deltaTime * 5);
        }
        else
        {
            transform.position = target;
        }
        
        transform.LookAt(player.ForkTipPosition);
    }
}
