using UnityEngine;

public class AlignToCorner : MonoBehaviour {

    public CameraCorners Corners;
    public CameraCorners.CornerType Corner;

    public Vector3 PositionOffset = new Vector3();

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Runs every frame so the object follows the corner when the camera moves or the screen
        // size changes.
        transform.position = Corners.GetCorner(Corner) + PositionOffset;
    } 

}
