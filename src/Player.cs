/*
 * Tracks the forklift's state each frame and turns changes into dispatcher events. Player listens
 * for NewMission events to set TargetPallet, registering in Start and unregistering in OnDestroy.
 * It caches the fork tip position and direction for other code. It raises a single ForkliftTipover
 * event after the body stays tilted for TipOverDelay seconds. It compares ForkliftForkController's
 * CarriedPallet with the previous frame's value to raise pickup and drop events. PalletLocator is
 * pointed at the next time-trial checkpoint or at the current pallet goal. SetTransform re-arms
 * the tip-over event after a reset.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(ForkliftForkController))]
[RequireComponent(typeof(Rigidbody))]
public class Player : MonoBehaviour, IMeventListener<Mevent> {
	public Transform Fork;
	public Vector3 ForkTipOffset = new Vector3(0, 0, 1);
	public Transform PalletLocator;
	public float TipOverDelay = 1.5f;

	private Vector3 forkTipPosition;
	private Vector3 forkForward;
	private ForkliftForkController forkController;
	private Pallet lastCarriedPallet = null;
	private float tipOverTime;
	private bool timeTrialActive;
	private bool tippedOverDispatched = false;

	private void Awake () {
		// Registering in Awake makes the instance available through Dependencies before any Start
		// runs.
		Dependencies.Set<Player> (this);
	}

	void Start () {
		forkController = GetComponent<ForkliftForkController>();
		MeventDispatcher<Mevent>.Instance.AddListener (this);
		timeTrialActive = Dependencies.Get<Persistent> ().TimeTrialPath != TimeTrialPathId.None;
		tipOverTime = 0;
		tippedOverDispatched = false;
		forkTipPosition = Fork.TransformPoint (ForkTipOffset);
	}

	void OnDestroy () {
		MeventDispatcher<Mevent>.Instance.RemoveListener (this);
	}

	public void OnMevent (Mevent mevent) {
		if (mevent.Type == Mevent.MeventType.NewMission) {
			TargetPallet = mevent.Pallet;
		}
		else if (mevent.Type == Mevent.MeventType.MissionCompleted) {

		}
	}

	public Vector3 ForkTipPosition { get { return forkTipPosition;}}
	public Vector3 ForkForward { get { return forkForward;}}
	public Pallet TargetPallet { get; private set;}
	public Pallet CarriedPallet {get{return forkController.CarriedPallet;}}

	void Update () {
		forkTipPosition = Fork.TransformPoint (ForkTipOffset);
		forkForward = Fork.forward;

		// An up-vector y below 0.25 means the body is tilted more than about 75 degrees from
		// vertical. The timer resets as soon as the body rights itself.
		if (transform.up.y < 0.25f) {
			tipOverTime += Time.deltaTime;

			// The flag limits dispatch to one event per tip-over, until SetTransform clears it.
			if (tipOverTime > TipOverDelay && !tippedOverDispatched) {
				Mevent mevent = new Mevent (Mevent.MeventType.ForkliftTipover);
				MeventDispatcher<Mevent>.Instance.DispatchMevent(mevent);
				tippedOverDispatched = true;
			}
		} else {
			tipOverTime = 0;
		}

		if (timeTrialActive) {
			var timeTrial = Dependencies.Get<TimeTrial>();
			var checkpoint = timeTrial.NextCheckpoint;
			PalletLocator.LookAt (checkpoint);
		} else {
			// Changing directly from one pallet to another raises a pickup for the new pallet but
			// no drop for the old one. A drop needs a frame where nothing is carried.
			if (CarriedPallet != null && CarriedPallet != lastCarriedPallet) {
				Mevent mevent = new Mevent (Mevent.MeventType.PalletPickup);
				mevent.Pallet = CarriedPallet;
				MeventDispatcher<Mevent>.Instance.DispatchMevent(mevent);
			}
			if (CarriedPallet == null && lastCarriedPallet != null) {
				Mevent mevent = new Mevent (Mevent.MeventType.PalletDrop);
				mevent.Pallet = lastCarriedPallet;
				MeventDispatcher<Mevent>.Instance.DispatchMevent(mevent);
			}
			// While the target is carried, the locator points at its destination, and Forked is
			// called on every frame the pallet stays on the fork.
			if (CarriedPallet != null && CarriedPallet == TargetPallet) {
				if (TargetPallet.TargetPosition != null) {
					PalletLocator.LookAt (TargetPallet.TargetPosition.transform.position);
				}
				TargetPallet.Forked ();
			} else if (TargetPallet != null) {
				PalletLocator.LookAt (TargetPallet.transform.position);
			}
			// This has to run after both checks, so each pickup or drop fires only on the frame
			// the change is seen.
			lastCarriedPallet = CarriedPallet;
		}
	}

	public void SetTransform (Vector3 position, Vector3 forward) {
		transform.position = position;
		// Setting up before forward makes the resulting rotation upright. Clearing both velocities
		// stops any leftover motion.
		transform.up = Vector3.up;
		transform.forward = forward;
		GetComponent<Rigidbody> ().velocity = Vector3.zero;
		GetComponent<Rigidbody> ().angularVelocity = Vector3.zero;
		tippedOverDispatched = false;
	}
}
