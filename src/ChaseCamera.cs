/*
 * Follows the player from PositionOffset, rotated by XRotationOffset and YRotationOffset, and aims
 * at the fork tip. LateUpdate eases both the camera position and its look target toward their
 * goals each frame. Update turns horizontal swipes that start near the screen centre into
 * 90-degree steps of YRotationOffset, which LateUpdate then applies. Start must run first, because
 * it fetches the player and touch input from Dependencies. The steering wheel is fetched only when
 * not on PC.
 */
using UnityEngine;
using fenladex;
using fenladex.input;

public class ChaseCamera : CameraController {

	[Header("Speeds")]
	public float MoveSpeed = 2;
	public float LookAtMoveSpeed = 2;

	[Header("Offsets")]
	public Vector3 PositionOffset = new Vector3(0,2,-2);
	public float XRotationOffset = 0;
	public float YRotationOffset = 0;

	[Header("Other")]
	public float SkipDistance = 100;
	public float MinYPos = 0.1f;

	[Header("Input")]
	public float SwipeCenterRadius = 0.2f;
	public float SwipeDistanceThreashold = 0.1f;

    private Player player;
    private TouchInput touchInput;
    private Vector2 inputScale;
    private Vector2 touchDownAt;
    private Vector3 lookAtPos;
    private Transform trans;
    /// <summary>
    /// -1 means no swipe is being tracked; OnEnable sets it, and so does the end of each tracked
    /// swipe.
    /// </summary>
    private int touchId ;
    private SteeringWheel steeringWheel;
    
    private void Start() {
        player = Dependencies.Get<Player>();
        touchInput = Dependencies.Get<TouchInput>();

        if (!PlatformHelper.IsPC) {
            steeringWheel = Dependencies.Get<SteeringWheel>();
        }

        // Converts pixels to screen fractions, for example 1/1920 per pixel on a screen 1920
        // pixels wide.
        inputScale = new Vector2( 1f / Screen.width, 1f / Screen.height );
        lookAtPos = player.ForkTipPosition;
        trans = this.transform;
    }
    
    private void OnEnable() {
        if(player != null) {
            lookAtPos = player.ForkTipPosition;
        }
        touchId = -1;
    }

	/// <summary>
	/// Maps a pixel position to the range -0.5..0.5 with the screen centre at 0. For example, x =
	/// 1440 on a 1920-wide screen gives 0.75 - 0.5 = 0.25.
	/// </summary>
	private Vector2 ToCentered( Vector2 pos ) {
		pos.x *= inputScale.x;
		pos.y *= inputScale.y;
		pos.x -= 0.5f;
		pos.y -= 0.5f;
		return pos;
	}

    void Update() {
        for (int i = 0; i < touchInput.TouchCount; ++i) {
            TouchInput.TouchPoint touch = touchInput.Touches[i];
            if( touch.Phase == TouchPhase.Began ) {
                var pos = ToCentered( touch.Position );
                // A swipe starts only within SwipeCenterRadius of the centre and away from the
                // wheel; a later qualifying touch replaces the tracked finger.
                if ( pos.magnitude < SwipeCenterRadius && !steeringWheel.IsTouchOverWheel( touch.Position ) ) {
                    touchDownAt = pos;
                    touchId = touch.FingerId;
                }
            } else if( touch.Phase == TouchPhase.Ended && touch.FingerId == touchId ) {
                var pos = ToCentered( touch.Position );
                var delta = pos - touchDownAt;
                // The swipe counts as horizontal when |dy| < 1.25·|dx|. For example, a delta of
                // (0.2, 0.2) passes, since 0.2 < 0.25, and its length of about 0.28 exceeds 0.1.
                if ( 
                    Mathf.Abs( delta.y ) < Mathf.Abs(delta.x*1.25f) &&
                    delta.magnitude > SwipeDistanceThreashold
                ){
                    YRotationOffset += delta.x > 0 ? 90 : -90;
                }
                touchId = -1;
            }
        }
    }

    void LateUpdate()
    {
        Transform pTrans = player.transform;

        // When the camera falls too far behind, it jumps to twice the offset in the player's local
        // space, and the look target snaps to the fork tip.
        if (Vector3.Distance(pTrans.position, trans.position) > SkipDistance) {
            trans.position = pTrans.TransformPoint(PositionOffset*2);
            lookAtPos = player.ForkTipPosition;
		}

        Quaternion rot = Quaternion.Euler(XRotationOffset, YRotationOffset, 0);
        Vector3 offset = rot * PositionOffset;
		// Raises the camera by a third of the fork tip's height above the player's origin.
		offset.y += ( player.ForkTipPosition.y - pTrans.position.y) * 0.33f;
        Vector3 pos = pTrans.TransformPoint(offset);
        // Closes MoveSpeed·deltaTime of the remaining gap each frame, which is about 3% at
        // MoveSpeed 2 and 60 fps.
        trans.position += ( pos - trans.position ) * MoveSpeed * Time.deltaTime;

        // Clamps the height to MinYPos only while the goal position is above -1.
        if( trans.position.y < MinYPos && pos.y > -1) {
            Vector3 translation = trans.position;
            translation.y = MinYPos;
            trans.position = translation;
        }

        lookAtPos += (player.ForkTipPosition - lookAtPos) * LookAtMoveSpeed * Time.deltaTime;
		trans.LookAt(lookAtPos);
    }
}
