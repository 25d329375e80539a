/*
 * Toggle lever. Each touch that begins on its collider flips Status, and the object tweens over
 * 0.15 s to OnAngle or OffAngle about local Z. The angle is also applied at Start, so the initial
 * Status shows.
 */
using UnityEngine;
using fenladex.input;
using DG.Tweening;

public class Switch : BaseController {
	public bool Status;
	
	Collider collider;
	Camera guiCamera;
	
	public float OnAngle = 25;
	public float OffAngle = -25;
	
	protected override void Start () {
		base.Start();
		guiCamera = GetComponentInParent<Camera>();
		collider = GetComponent<Collider>();
		
		UpdateAngle();
	}
	
	void Update()
	{
		if (ControlsAllowed)
		{
			for (int i=0; i < touchInput.TouchCount; i++) {
				TouchInput.TouchPoint touchPoint = touchInput.Touches[i];
				if (touchPoint.Phase == TouchPhase.Began) {
					Ray ray = guiCamera.ScreenPointToRay(touchPoint.Position);
					RaycastHit hitinfo;
					if (collider.Raycast(ray, out hitinfo, 100)) {
						Status = !Status;
						UpdateAngle();
					} 
				} 
			}
		}
	}
	
	public void UpdateAngle()
	{
		Vector3 angle = new Vector3( 0, 0, Status ? OnAngle : OffAngle );
		transform.DOLocalRotate(angle, 0.15f);
	}
	
}
