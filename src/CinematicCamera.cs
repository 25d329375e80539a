/*
 * Keeps the camera aimed at the player's fork tip. It snaps the camera to a fixed spot when the
 * player gets farther away than MoveCameraThreshold, or when geometry in Mask blocks the line to a
 * point one unit above the player.
 */
using UnityEngine;
using fenladex;

[RequireComponent(typeof(Camera))]
public class CinematicCamera : CameraController
{
    
    public LayerMask Mask;
    public float MoveCameraThreshold = 10f;
    private Player player;
    
    private void Start()
    {
        player = Dependencies.Get<Player>();
    }


    private void LateUpdate()
    {
        // Camera following needs to keep up with potential movement of the truck
        if ((player.transform.position - transform.position).sqrMagnitude > MoveCameraThreshold * MoveCameraThreshold)
        {
            ResetCameraPos();
        }

        Vector3 direction = player.transform.position + Vector3.up - transform.position;
        Ray ray = new Ray(transform.position, direction);

        Debug.DrawRay(ray.origin, direction);

        // The ray length equals the distance to that point, so only obstacles in between count.
        if (Physics.Raycast(ray, direction.magnitude, Mask.value))
        {
            ResetCameraPos();
        }

        transform.LookAt(player.ForkTipPosition);

    }

    private void ResetCameraPos()
    {
        // Vector3.left is in world space, while the five units ahead follow the player's facing.
        transform.position = player.transform.position + (Vector3.up * 5) + (Vector3.left * 2) + player.transform.forward * 5;
    }
}
