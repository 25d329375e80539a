/*
 * Gives world-space points for the attached camera's viewport corners at ZDistance in front of it,
 * and draws the left and right edges as debug lines every frame. The camera is fetched in Awake,
 * so corner reads work from Start onward.
 */
using UnityEngine;

public class CameraCorners : MonoBehaviour {

    public enum CornerType
    {
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRigh
    }
	private Camera cam;
	public float ZDistance = 10f;

	/// <summary>
	/// Any value other than the first three, including BottomRigh, returns BottomRight.
	/// </summary>
	public Vector3 GetCorner(CornerType corner)
	{
		if (corner == CornerType.TopLeft) {
			return TopLeft;
		} else if (corner == CornerType.TopRight) {
			return TopRight;
		} else if (corner == CornerType.BottomLeft) {
			return BottomLeft;
		} else {
			return BottomRight;
		}
	}
	
	public Vector3 TopLeft { get { return cam.ViewportToWorldPoint( new Vector3( 0,1, ZDistance)); } }
	
	public Vector3 TopRight { get { return cam.ViewportToWorldPoint( new Vector3( 1,1, ZDistance)); } }

	public Vector3 BottomLeft { get { return cam.ViewportToWorldPoint( new Vector3( 0,0, ZDistance)); } }

	public Vector3 BottomRight { get { return cam.ViewportToWorldPoint( new Vector3( 1,0, ZDistance)); } }
	
	// Use this for initialization
	void Awake () {
		cam = GetComponent<Camera>();
	}
	
	// Update is called once per frame
	void Update () {
		Debug.DrawLine( TopLeft, BottomLeft);
		Debug.DrawLine( TopRight, BottomRight);
	}
}
