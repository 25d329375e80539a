/*
 * Runs one deliverable pallet. Every UpdateFreq seconds, UpdateRare puts whichever collider set (Z
 * or X) lines up with the player's fork on ActiveLayer. While nothing is carried, it also points a
 * helper marker toward the fork. It then checks whether the pallet sits within 1 unit of
 * TargetPosition; resting there uncarried and upright enough for longer than InrangeDelay
 * completes the mission. Every frame it tracks how long it has been upside down, and collisions
 * above the speech-bubble threshold add to Damage. TargetPosition is assigned by the spawner;
 * while it is null no delivery check runs.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof (Rigidbody))]
[RequireComponent(typeof (SpeechBubbleController))]
public class Pallet : MonoBehaviour
{
	[Header("Collider setup")]
	public GameObject ZColliders;
	public GameObject XColliders;
	public int ActiveLayer;
	public int InactiveLayer;

	[Header("Other")]
	public Vector3 CenterOfMass;
	public Transform VisualCenter;
	public MeshRenderer HelperRenderer;
	public PalletMap.PalletType PalletType;
	public int SkillLevel;

	public float UpdateFreq = 0.2f;
	public float TipOverDelay = 1.5f;
	public float InrangeDelay = 1f;

	private Rigidbody body;
	
	public PalletTarget TargetPosition { get; set; }

	private Player player;
	private float time;
	private float tipOverTime;
	private float inrangeTime;
	private float collisionDamageThreshold;
	public float TimeSinceFirstForked { get; private set; }

	private bool hasBeenForked = false;

	public float Damage { get; private set; }

	IEnumerator Start()
	{
		player = Dependencies.Get<Player>();
		body = GetComponent<Rigidbody>();
		collisionDamageThreshold = GetComponent<SpeechBubbleController>().CollisionThreshold;
		// Starting at UpdateFreq means the first Update already exceeds it, so UpdateRare runs on
		// the first frame.
		time = UpdateFreq;
		TimeSinceFirstForked = 0;

		// Centre of mass and sleep threshold are applied two frames later; a sleepThreshold of 0
		// keeps the body from ever sleeping.
		yield return null;
		yield return null;

		body.centerOfMass = CenterOfMass;
		body.sleepThreshold = 0;
	}

	void MakeStupid()
	{
		// Turns a delivered pallet into inert scenery: no physics, colliders, helper marker,
		// speech or lighting updates, and finally this script, so UpdateRare cannot complete the
		// mission twice.
		body.isKinematic = true;
		body.detectCollisions = false;
		HelperRenderer.enabled = false;

		Collider[] list = GetComponents<Collider>();
		foreach (Collider collider in list)
			collider.enabled = false;

		// If LightmapLightApproximatorV2 is absent, the resulting exception is only logged and the
		// script is still disabled below.
		try
		{
			GetComponent<SpeechBubbleController>().enabled = false;
			GetComponent<LightmapLightApproximatorV2>().enabled = false;
		}
		catch (System.Exception e)
		{
			Debug.LogWarning(e.ToString());
		}

		this.enabled = false;
	}
	
	void UpdateRare()
	{
		body.centerOfMass = CenterOfMass;

        var localDir = transform.InverseTransformDirection(player.ForkForward);
		// Example: a fork direction of (0.3, 0, -0.9) in pallet space gives |z| > |x|, so the Z
		// colliders become active.
		bool z = Mathf.Abs(localDir.z) > Mathf.Abs(localDir.x);

		if (z)
		{
			ZColliders.layer = ActiveLayer;
			XColliders.layer = InactiveLayer;
		}
		else
		{
			ZColliders.layer = InactiveLayer;
			XColliders.layer = ActiveLayer;
		}

		if (player.CarriedPallet == null)
		{
			HelperRenderer.enabled = true;
			float angle = 0f;
			if (z) //the fork is aligned with the z axis
			{
				//show the direction towards the fork
				HelperRenderer.transform.localPosition = new Vector3(0, 0.06f, localDir.z < 0 ? 1 : -1);
				// With localDir.z < 0 the marker sits at z = +1 facing 0 degrees; otherwise it
				// sits at z = -1 turned 180 degrees.
				angle = localDir.z < 0 ? 0 : 180;
			}
			else //the fork is aligned with the x axis
			{
				//show the direction towards the fork
				HelperRenderer.transform.localPosition = new Vector3((localDir.x < 0 ? 0.75f : -0.75f), 0.06f, 0);
				angle = localDir.x < 0 ? 90 : -90;
			}
			HelperRenderer.transform.localEulerAngles = new Vector3(0, angle, 0);
		}
		else
			HelperRenderer.enabled = false;

		if (TargetPosition != null)
		{
			if ((transform.position - TargetPosition.transform.position).magnitude < 1)
			{
				TargetPosition.PalletInRange(true);
				// Time only accumulates while the pallet is set down. Picking it up inside the
				// radius pauses the count but does not reset it.
				if (player.CarriedPallet == null)
					inrangeTime += UpdateFreq;

				if (inrangeTime > InrangeDelay)
				{
					// An up.y above 0.25 means the pallet is tilted less than about 75.5 degrees
					// from upright.
					if (transform.up.y > 0.25f)
					{
						var ev = new Mevent(Mevent.MeventType.MissionCompleted);
						ev.Pallet = this;
						// The count is raised before dispatch, so listeners of MissionCompleted
						// already see the new total.
						Dependencies.Get<Persistent>().SavedData.PalletsDelivered++;
						MeventDispatcher<Mevent>.Instance.DispatchMevent(ev);
						Promotions.DispatchNewRank();
						MakeStupid();
					}
				}
			}
			else
			{
				// Leaving the 1-unit radius discards any accumulated in-range time.
				inrangeTime = 0f;
				TargetPosition.PalletInRange(false);
			}
		}
	}

	/// <summary>
	/// Starts the TimeSinceFirstForked clock; nothing shown here stops it.
	/// </summary>
	public void Forked()
	{
		hasBeenForked = true;
	}

	void Update()
	{
		time += Time.deltaTime;

		if (hasBeenForked)
			TimeSinceFirstForked += Time.deltaTime;

		if (time > UpdateFreq)
		{
			UpdateRare();
			time = 0f;
		}

		// An up.y below -0.1 is more than about 95.7 degrees from upright. With TipOverDelay 1.5,
		// the PreDestroy bubble is requested after 0.75 s and the pallet is destroyed after 1.5 s.
		// The bubble is requested every frame, but SpeechBubble rate-limits it.
		if (transform.up.y < -0.1f)
		{
			tipOverTime += Time.deltaTime;

			if (tipOverTime > TipOverDelay * 0.5f)
				GetComponent<SpeechBubbleController>().SpeechBubble(SpeechBubbleController.SpeechType.PreDestroy);
			if (tipOverTime > TipOverDelay)
			{
				var ev = new Mevent(Mevent.MeventType.PalletDestroyed);
		        ev.Pallet = this;
		        MeventDispatcher<Mevent>.Instance.DispatchMevent(ev);
		        Destroy(gameObject);
			}
		}
		else
			tipOverTime = 0;
	}

	void OnCollisionEnter(Collision collision)
	{
		// Example: with a threshold of 3 and an impact of 9, the overshoot is 6 and Damage rises
		// by 3. Any overshoot of 20 or more adds the capped 10.
		if (collision.relativeVelocity.magnitude > collisionDamageThreshold)
		{
			float overshoot = collision.relativeVelocity.magnitude - collisionDamageThreshold;
			Damage += Mathf.Clamp(overshoot * 0.5f, 0, 10f);
		}
	}
}
