/*
 * Shows a coloured congratulation phrase on delivery and plays the delivery sound followed by the
 * phrase's own clip. The first deliveries step through the phrase list in order and later ones
 * pick at random.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PalletDeliveredFlavorText : MonoBehaviour {

    public List<Color> Colors = new List<Color>();

    [Serializable]
    public class PhraseData
    {
        public string Text;
        public AudioClip Audio;
    }
    public List<PhraseData> Phrases = new List<PhraseData>();

    void GetPhrase(out PhraseData phrase, out Color color)
    {
        int numDeliveries = Dependencies.Get<Persistent>().SavedData.PalletsDelivered;
        int colorIdx = 0;
        int phraseIdx = 0;

        // Clamped to zero so that a count of zero still picks the first phrase.
        numDeliveries--; //Because we've already updated # deliveries in saved data!
        
        if(numDeliveries < 0)
        {
            numDeliveries = 0;
        }
        if (numDeliveries < Phrases.Count)
        {
            // Colours cycle while phrases advance, e.g. with 3 colours the fifth delivery gives
            // index 4, colour 1 and phrase 4.
            colorIdx = numDeliveries % Colors.Count;
            phraseIdx = numDeliveries;
        }
        else
        {
            //Randomize
            colorIdx = UnityEngine.Random.Range(0, Colors.Count);
            phraseIdx = UnityEngine.Random.Range(0, Phrases.Count);
        }

        phrase = Phrases[phraseIdx];
        color = Colors[colorIdx];
    }

    IEnumerator Start()
    {
        var text = GetComponentInChildren<Text>();

        PhraseData phrase;
        Color color;
        GetPhrase(out phrase, out color);

        text.color = color;
        text.text = phrase.Text;

        //Play audio
        Dependencies.Get<AudioPlayer>().Play(AudioPlayer.ID.PalletDelivered);

        // The phrase clip starts a quarter second after the delivery sound.
        yield return new WaitForSeconds(0.25f);

        Dependencies.Get<AudioPlayer>().Play(phrase.Audio, 0.5f);
    }
}
