/*
 * Moves a forklift's fork carriage and mast within set ranges and detects which pallet sits on the
 * fork. On the way up, the carriage rises to its top limit first and then the mast extends. On the
 * way down, the mast retracts first and then the carriage, and two downward rays stop the descent
 * short of anything below. Every PalletUpdateFreq seconds, a short ray cast from DownRayOrigin
 * sets CarriedPallet, which Player reads. Helper visuals guide the operator toward
 * Player.TargetPallet. MoveVertical and MoveSideways expect to be called once per physics step,
 * because they scale by fixedDeltaTime.
 */
using UnityEngine;

[RequireComponent(typeof(Player))]
public class ForkliftForkController : MonoBehaviour {
	public AudioSource ForkAudioSource;
	public Transform Fork;
	public Transform ForkHolder;
	public Transform Mast;

	// Debuggery
	[Space]
	public MeshRenderer HelperRenderer;
	public GameObject VerticalHelper;
	public Material HelperMaterial;
	public Texture2D InactiveHelper;
	public Texture2D ActiveHelper;

	/// <summary>
	/// Swaps the material texture only when the flag changes. Start resets the texture to
	/// InactiveHelper so that it matches the field's default of false.
	/// </summary>
	private bool HelperActiveMat {
		set {
			if (value != helperActiveMat) {
				HelperMaterial.mainTexture = value ? ActiveHelper : InactiveHelper;
			}
			helperActiveMat = value;
		}
	}

	// Carried pallet detection
	[Space]
	public Transform DownRayOrigin;
	public LayerMask DownRayMask;
	public Vector3 DownRayOriginExtraOffset = new Vector3(0, 0, 0.5f);
	public float DownRayMargs = 0.05f;
	private float palletUpdateTime = 0;

	// Ranges
	[Space]
	public Vector2 ForkSideRange = new Vector2(-0.5f, 0.5f);
	public Vector2 ForkHolderVerticalRange = new Vector2(0.01f, 1f);
	public Vector2 MastVerticalRange = new Vector2(0f, 1f);

	public float VerticalSpeed = 1f;
	public float SideSpeed = 0.2f;
	public float PalletUpdateFreq = 0.5f;

	Player player;
	Persistent pers;
	private bool helperActiveMat;

	private void Start() {
		player = GetComponent<Player>();
		pers = Dependencies.Get<Persistent>();

		VerticalHelper.SetActive(false);
		HelperRenderer.enabled = false;
		HelperMaterial.mainTexture = InactiveHelper;
	}

	void Update() {
		palletUpdateTime += Time.deltaTime;
		// The raycast and the visibility check run only at this interval, not every frame.
		// CarriedPallet can therefore lag by up to PalletUpdateFreq seconds.
		if (palletUpdateTime > PalletUpdateFreq) {
			CarriedPallet = null;
			Ray ray = new Ray(DownRayOrigin.position, Vector3.up);
			Debug.DrawRay(ray.origin, ray.direction);
			RaycastHit info;
			if (Physics.Raycast(ray, out info, 0.5f)) {
				if (info.collider.tag == "Pallet") {
					CarriedPallet = info.collider.gameObject.GetComponent<Pallet>();
				}
			}
			if (player.TargetPallet != null) {
				Vector3 palletDelta = transform.position - player.TargetPallet.transform.position;

				// The helpers appear only while nothing is carried and the target pallet is within
				// 6 units.
				bool visible = CarriedPallet == null && palletDelta.magnitude < 6;
				HelperRenderer.enabled = visible;
				VerticalHelper.SetActive(visible);
			}
			palletUpdateTime = 0;
		}

		if (player.TargetPallet != null) {
			Vector3 palletPosition = player.TargetPallet.transform.position;
			// The 0.05 offset aligns the fork with the pallet. For example, a pallet at y 1.0 with
			// the origin at 0.5 gives a height of 0.55, and the helper bar is scaled to 0.55 tall.
			// Within ±0.05 of that, the bar hides.
			var height = palletPosition.y - DownRayOrigin.position.y;
			height += 0.05f;

			bool active = HelperRenderer.enabled && Mathf.Abs(height) > 0.05f;
			if (active) {
				active = player.TargetPallet.enabled;
			}
			VerticalHelper.SetActive(active);
			// While the vertical bar is hidden, the material shows the ActiveHelper texture.
			HelperActiveMat = !active;

			if (active) {
				VerticalHelper.transform.localScale = new Vector3(1, height, 1);
			}
		}
	}

	public Pallet CarriedPallet { get; private set; }

	public void MoveVertical(float move) {
		if (Mathf.Abs(move) < 0.01f) {
			ForkAudioSource.Stop();
			return;
		}

		// For example, move 1 × speed 1 × fixedDeltaTime 0.02 gives 0.02 per step.
		float amount = move * VerticalSpeed * Time.fixedDeltaTime;

		var forkPosition = ForkHolder.localPosition;
		var mastPosition = Mast.localPosition;

		float height = forkPosition.y + mastPosition.y;

		// Going up
		if (move > 0) {
			// An overshoot of the carriage pins it at its top. The whole step then goes to the
			// mast: a carriage at 0.99 plus 0.02 becomes 1, and the mast gains 0.02, clamped to
			// MastVerticalRange.
			if (forkPosition.y + amount > ForkHolderVerticalRange.y) {
				forkPosition.y = ForkHolderVerticalRange.y;
				mastPosition.y += amount;
				mastPosition.y = Mathf.Clamp(mastPosition.y, MastVerticalRange.x, MastVerticalRange.y);
			} else {
				forkPosition.y += amount;
			}
		} else {

			Ray downRay = new Ray(DownRayOrigin.position, -Vector3.up);
			Ray downRayExtra = new Ray(DownRayOrigin.TransformPoint(DownRayOriginExtraOffset), -Vector3.up);
			RaycastHit hit;
			// The rays reach exactly the step plus the margin. The second ray is cast only if the
			// first misses, but the gap is always measured from downRay's origin.
			if (Physics.Raycast(downRay, out hit, -amount + DownRayMargs, DownRayMask) || 
				Physics.Raycast(downRayExtra, out hit, -amount + DownRayMargs, DownRayMask)) {
				// This shortens the step so a DownRayMargs gap remains. A hit 0.07 below with a
				// 0.05 margin allows -0.02. A hit 0.03 below gives +0.02, which Min turns into 0,
				// so the fork stops.
				amount = Mathf.Min((hit.point - downRay.origin).y + DownRayMargs, 0);
				Debug.DrawRay(downRay.origin, downRay.direction, Color.red);
				Debug.DrawRay(downRayExtra.origin, downRayExtra.direction, Color.red);
			} else {
				Debug.DrawRay(downRay.origin, downRay.direction);
				Debug.DrawRay(downRayExtra.origin, downRay.direction);
			}

			// Going down
			if (mastPosition.y + amount < MastVerticalRange.x) {
				mastPosition.y = MastVerticalRange.x;
				forkPosition.y += amount;
				forkPosition.y = Mathf.Clamp(forkPosition.y, ForkHolderVerticalRange.x, ForkHolderVerticalRange.y);
			} else {                    
				mastPosition.y += amount;
			}
		}

		ForkHolder.localPosition = forkPosition;
		Mast.localPosition = mastPosition;

		if (!pers.SavedData.SfxEnabled) {
			ForkAudioSource.Stop();
			return;
		}
		if (!ForkAudioSource.isPlaying) {
			ForkAudioSource.Play();
		}

		var newHeight = forkPosition.y + mastPosition.y;

		// Volume follows the actual height change per second, halved and capped at 0.7. A rise of
		// 0.02 over 0.02 s gives 0.5. A fork blocked by the ray check plays at volume 0.
		var volume = (newHeight - height);
		volume = volume / Time.deltaTime * 0.5f;
		ForkAudioSource.volume = Mathf.Clamp(Mathf.Abs(volume), 0f, 0.7f);
	}

	public void MoveSideways(float move) {
		// The dead zone ignores stick noise. Unlike MoveVertical, it leaves the audio alone.
		if (Mathf.Abs(move) < 0.01f) {
			return;
		}

		// The step is scaled by move and clamped to ForkSideRange, so lateral travel never leaves
		// that interval.
		float amount = SideSpeed * Time.fixedDeltaTime;

		var forkPosition = Fork.localPosition;
		forkPosition.x += amount * move;
		forkPosition.x = Mathf.Clamp(forkPosition.x, ForkSideRange.x, ForkSideRange.y);

		Fork.localPosition = forkPosition;
	}
}
