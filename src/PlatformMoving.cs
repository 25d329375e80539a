/*
 * Moves a rigidbody platform along a list of points on physics steps once InitDelay has passed. It
 * waits IdleDuration at each point, then eases to the next with EaseCurve over a time set by
 * distance and MoveSpeed. At either end it reverses direction, so it travels back and forth.
 * Points are offset by the start position when PathRelativeToTransform is set.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
[RequireComponent(typeof(Rigidbody))]
public class PlatformMoving : MonoBehaviour {

    public AnimationCurve EaseCurve;
	
    public float InitDelay;
    public float MoveSpeed = 0.5f;
    public float IdleDuration = 2;
    public bool Jojo = true;
	
    public List<Vector3> Path;
	public bool PathRelativeToTransform = false;
	
	public bool SnapToEndPos;
	
	float age = 0;
	int toIndex;
	int fromIndex;
	int direction = 1;
	float animationTime = 0;
	/// <summary>
	/// The tiny first duration ends the first move step at once, snapping the body to Path[0] and
	/// setting up the first real leg toward Path[1].
	/// </summary>
	float animationDuration = 0.0001f;
	float idleTime = 0;
	Vector3 offset = new Vector3();
	
	Rigidbody body;

	// Use this for initialization
	void Start () {
		body = GetComponent<Rigidbody>();
		age = 0;
		idleTime = IdleDuration;
		offset = new Vector3();
		if (PathRelativeToTransform)
		{
			offset = transform.position;
		}
	}
	
	// Update is called once per frame
	void FixedUpdate () {
		// Because the component also runs in edit mode, movement is skipped outside play mode.
		if (!Application.isPlaying) {
			return;
		}
		age += Time.deltaTime;
        if (age > InitDelay)
        {
            if (idleTime < IdleDuration)
            {
                	idleTime += Time.fixedDeltaTime;
			} else {
				animationTime += Time.fixedDeltaTime;
				float t = animationTime / animationDuration;
				if (t >= 1) {
					body.MovePosition( offset + Path[toIndex]);
					fromIndex = toIndex;
					toIndex += direction;
					// Bouncing at the ends: with 4 points, stepping past index 3 gives 4, so
					// toIndex becomes 2 and direction flips.
					if (toIndex < 0) {
						toIndex = 1;
						direction = -direction;
					} else if (toIndex >= Path.Count) {
						toIndex = Path.Count-2;
						direction = -direction;
					}
					float dist = (Path[toIndex] - Path[fromIndex]).magnitude;
					// Leg duration is distance over speed, so 3 units at 0.5 takes 6 s. The clamp
					// keeps it at least 0.001, so t never divides by zero.
					animationDuration = Mathf.Clamp( dist / MoveSpeed, 0.001f, 99999);
					animationTime = 0;
					idleTime = 0;
				} else {
					Vector3 newPos = Vector3.Lerp( Path[fromIndex], Path[toIndex], EaseCurve.Evaluate(t));

					body.MovePosition(offset + newPos);
				}
			}
        }
		

	}
}
