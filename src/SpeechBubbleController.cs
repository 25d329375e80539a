/*
 * Spawns a localized speech bubble for its pallet on hard collisions, once AgeThreshold seconds
 * after Start, and when Pallet requests one before a tip-over. Every spawn goes through the
 * private overload, which checks the interval, enabled state, that the pallet is in front of the
 * camera and that no Mask collider blocks the view. Only then is the bubble parented to the
 * Canvas-tagged object and set to follow the pallet's VisualCenter.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(Pallet))]
public class SpeechBubbleController : MonoBehaviour
{
	public enum SpeechType
	{
		Collision,
		Impatient,
		PreDestroy
	}

	public GameObject SpeechBubblePrefab;
	public float SpeechBubbleSpawnInterval = 5;
	public float CollisionThreshold = 3f;
	public float AgeThreshold = 3f;
	public LayerMask Mask;

	private bool ImpatientDone = false;
	private float speechBubbleSpawnTime;
	private Pallet pallet;
	private float age;
	private Transform camTrans;

	// Use this for initialization
	void Start()
	{
		pallet = GetComponent<Pallet>();
		camTrans = Camera.main.transform;
		age = 0;
	}

	void OnCollisionEnter(Collision collision)
	{
		if (collision.relativeVelocity.magnitude > CollisionThreshold && pallet != null)
			SpeechBubble(SpeechType.Collision);
	}

	public bool SpeechBubble(SpeechType type)
	{
		// Builds the key "pallet_<type>_<speech>" from the two enum names.
		return SpeechBubble(Localization.Get("pallet_" + pallet.PalletType.ToString() + "_" + type.ToString()));
	}

	private bool SpeechBubble(string text)
	{
		// speechBubbleSpawnTime starts at 0, so nothing spawns until SpeechBubbleSpawnInterval
		// seconds after startup.
		if (Time.realtimeSinceStartup - speechBubbleSpawnTime < SpeechBubbleSpawnInterval)
			return false;

		if (!this.enabled)
			return false;

		if (camTrans.InverseTransformPoint(transform.position).z < 0) //if behind camera = dont bother
			return false;

		var dir = transform.position - camTrans.position;
		Ray ray = new Ray(camTrans.position, dir);

		if (Physics.Raycast(ray, dir.magnitude, Mask))
			return false;

		speechBubbleSpawnTime = Time.realtimeSinceStartup;
		var bubble = Instantiate(SpeechBubblePrefab);
		bubble.transform.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform, false);
		bubble.transform.SetAsFirstSibling();
		bubble.GetComponentInChildren<UnityEngine.UI.Text>().text = text;
		bubble.GetComponent<GuiFollowTransform>().Follow = pallet.VisualCenter;

		return true;
	}

	void Update()
	{
		age += Time.deltaTime;

		if (!ImpatientDone && age > AgeThreshold)
			ImpatientDone = SpeechBubble(SpeechType.Impatient);
	}
}
