/*
 * Shows a random subtitle from a fixed list in the TextMesh once saved data records at least three
 * delivered pallets; otherwise it hides its own object.
 */
using UnityEngine;
using System.Collections.Generic;

public class RandomSubtitle : MonoBehaviour {

	private List<string> subtitles;

	public RandomSubtitle () {
		subtitles = new List<string>();
		subtitles.Add("The Fork Awakens");
		subtitles.Add("Forklift Reloaded");
		subtitles.Add("The Two Pallets");
		subtitles.Add("Forkliftspotting");
		subtitles.Add("The Usual Forklifts");
		subtitles.Add("Lock, Stock and Two Smoking Pallets");
		subtitles.Add("Fear and Forklifting in Las Vegas");
		subtitles.Add("Forklifting Before Christmas");
		subtitles.Add("The Pallet Strikes Back");
		subtitles.Add("A Forklift Odyssey");
		subtitles.Add("A Pallet in the Woods");
		subtitles.Add("Return of the Forklift");
		subtitles.Add("The Pallet Strikes Back");
		subtitles.Add("");
	}

	// Use this for initialization
	void Start () {
	

		if( Dependencies.Get<Persistent>().SavedData.PalletsDelivered > 2)
		{
            // Integer Random.Range excludes the upper bound, so every list slot can be picked with
            // equal chance.
            var subtitle = subtitles[Random.Range(0, subtitles.Count)];
            GetComponent<TextMesh>().text = subtitle;
		}
		else
		{
			gameObject.SetActive(false);	
		}
	}
}
