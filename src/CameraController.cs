using UnityEngine;

/// <summary>
/// Base of the camera behaviours on the main camera; CameraSwitchButton enables one at a time.
/// </summary>
public abstract class CameraController : MonoBehaviour
{
}
