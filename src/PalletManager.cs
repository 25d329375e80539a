/*
 * Runs the delivery loop. When there is no current pallet, it picks a start and a target
 * PalletPosition and spawns a random pallet type allowed by the saved delivery count. It then
 * moves the single reusable target marker to the destination and dispatches NewMission. Positions
 * are the tagged scene objects, collected once in Start and hidden, and their Difficulty decides
 * which become eligible as deliveries rise. The only event handled is MissionCompleted, which
 * hides the marker. On a time-trial path the manager and every position are switched off instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using fenladex;
using UnityEngine;

public class PalletManager : MonoBehaviour, IMeventListener<Mevent>
{
	public GameObject PalletTargetPrefab;
	[Header("Debug, be careful")]
	public PalletPosition PositionOveride;
	public int DeliveriesPerSkillLevel = 2;

	/// <summary>
	/// Positions picked so far; it is never cleared, so once every eligible position has been used,
	/// choices fall back to reusing them.
	/// </summary>
	private HashSet<PalletPosition> usedPositions = new HashSet<PalletPosition>();
	private Pallet currentPallet;
	private GameObject currentTarget;
	private PalletPosition[] palletPositions;
	private fenladex.ObjectMap<PalletMap.PalletType, GameObject> palletMap;

	private PalletPosition from;
	private PalletPosition to;

	void Awake()
	{
		Dependencies.Set<PalletManager>(this);
	}

	void Start()
	{
		if (Dependencies.Get<Persistent>().TimeTrialPath != TimeTrialPathId.None)
		{
			enabled = false;
			GameObject[] list = GameObject.FindGameObjectsWithTag("PalletPosition");
			for (int i = 0; i < list.Length; i++)
				list[i].SetActive(false);
			return;
		}

		palletMap = Dependencies.Get<fenladex.ObjectMap<PalletMap.PalletType, GameObject>>();
		var palletPosFinder = GameObject.FindGameObjectsWithTag("PalletPosition");
		palletPositions = new PalletPosition[palletPosFinder.Length];
		for (int i = 0; i < palletPosFinder.Length; i++)
			palletPositions[i] = palletPosFinder[i].GetComponent<PalletPosition>();
		for (int i = 0; i < palletPosFinder.Length; i++)
			palletPosFinder[i].SetActive(false);

		currentTarget = Instantiate(PalletTargetPrefab);
		currentTarget.SetActive(false);

		Debug.Log("Number of pallets positions: " + palletPositions.Length);
		// GetPalletPos skips one position per call, so at least two are needed for distinct start
		// and target.
		if (palletPositions.Length < 2)
		{
			Debug.LogWarning("Not enough pallet positions!!");
			enabled = false;
		}

		MeventDispatcher<Mevent>.Instance.AddListener(this);
	}

	void OnDestroy()
	{
		MeventDispatcher<Mevent>.Instance.RemoveListener(this);
	}

	/// <summary>
	/// Eligible positions have Difficulty &lt;= difficulty and are not skip; unused ones are
	/// preferred. Example: A(0), B(0), C(1) at difficulty 0 with skip A leaves only B. If B is
	/// already used, the fallback list still returns B. With nothing eligible, palletPositions[0]
	/// is returned even if it equals skip.
	/// </summary>
	private PalletPosition GetPalletPos(int difficulty, PalletPosition skip)
	{
		List<PalletPosition> choices = new List<PalletPosition>();
		for (int i = 0; i < palletPositions.Length; ++i)
			//add positions not skipped that are below or equal to the difficulty
			if (palletPositions[i].Difficulty <= difficulty && palletPositions[i] != skip)
				choices.Add(palletPositions[i]);

		if (choices.Count == 0)
		{
			Debug.LogWarning("ERROR: unable to find appropriate position");
			return palletPositions[0];
		}

		List<PalletPosition> usedChoices = new List<PalletPosition>();
		for (int i = choices.Count - 1; i >= 0; --i)
			if (usedPositions.Contains(choices[i]))
			{
				usedChoices.Add(choices[i]);
				choices.RemoveAt(i);
			}

		List<PalletPosition> finalChoices = choices.Count > 0 ? choices : usedChoices;
		var selectedid = UnityEngine.Random.Range(0, finalChoices.Count);
		var selected = finalChoices[selectedid];
		if (!usedPositions.Contains(selected)) 
			usedPositions.Add(selected);
		return selected;
	}

	private void Update()
	{
		if (currentPallet == null)
		{
			var pallets = Dependencies.Get<Persistent>().SavedData.PalletsDelivered;
			// Integer division: 5 deliveries at 2 per level gives skill level 2.
			var skillLevel = pallets / DeliveriesPerSkillLevel;
			//spawn at level 0 where there are level -1 stations (= out of the way)
			if (pallets == 0)
			{
				// Skipping the previous target keeps a new start off the last drop-off; to is null
				// on the first mission. The first target comes from difficulty -1 positions.
				from = GetPalletPos(0, to);
				to = GetPalletPos(-1, from);
			}
			else
			{
				from = GetPalletPos(skillLevel, to);
				to = GetPalletPos(skillLevel, from);
			}

			//spawn a pallet
			var palletTypes = (PalletMap.PalletType[])Enum.GetValues(typeof(PalletMap.PalletType));
			GameObject palletPrefab = null;
			int safetyCounter = 0;
			// Draws up to 120 random types until one's SkillLevel is within the raw delivery count
			// (not skillLevel). If all 120 draws fail, the post-increment leaves the counter at
			// 121, and the next frame tries again.
			while (safetyCounter++ < 120)
			{
				palletPrefab = palletMap.Get(palletTypes[UnityEngine.Random.Range(0, palletTypes.Length)]);
				if (pallets >= palletPrefab.GetComponent<Pallet>().SkillLevel)
					break;
			}

		    if (safetyCounter > 120)
		        return;

			var pallet = Instantiate(palletPrefab);
			pallet.transform.position = from.transform.position;
			pallet.transform.rotation = from.transform.rotation;

			// The one marker instance is reused for every mission and only repositioned.
			currentTarget.SetActive(true);
			currentTarget.transform.position = to.transform.position;
			currentTarget.transform.rotation = to.transform.rotation;

			currentPallet = pallet.GetComponent<Pallet>();
			currentPallet.TargetPosition = currentTarget.GetComponent<PalletTarget>();

			var ev = new Mevent(Mevent.MeventType.NewMission);
			ev.Pallet = currentPallet;
			MeventDispatcher<Mevent>.Instance.DispatchMevent(ev);
		}
	}

	public void DestroyPallet()
	{
		// Once the pallet is destroyed, currentPallet compares equal to null under Unity's
		// overloaded ==, so Update starts a new mission.
		Destroy(currentPallet.gameObject);
	}

	public void OnMevent(Mevent mevent)
	{
		switch (mevent.Type)
		{
			case Mevent.MeventType.MissionCompleted:
				currentTarget.SetActive(false);
				break;
		}
	}
}
