/*
 * Copies CamPosition's world position and rotation onto this camera every LateUpdate.
 */
using UnityEngine;

public class FPVCamera : CameraController
{
	public Transform CamPosition;

    void Start()
    {
    }

    private void LateUpdate()
    {
		transform.position = CamPosition.position;
		transform.rotation = CamPosition.rotation;
    }
}
