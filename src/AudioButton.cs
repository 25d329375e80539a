/*
 * Toggles either the music or the sound-effect setting in the saved data when the button is
 * clicked, swaps the icon between on and off sprites to match, and saves at once. The sprite the
 * Icon shows at Start is kept as the on-state sprite, so the scene must set it to the on image.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class AudioButton : MonoBehaviour
{
    public AudioGroup Type;
    public Image Icon;
    public Sprite OffStateSprite;

    Sprite onStateSprite;
    Persistent pers;

    void Start()
    {
        GetComponent<Button>().onClick.AddListener(Toggle);
        pers = Dependencies.Get<Persistent>();
        onStateSprite = Icon.sprite;

        if (Type == AudioGroup.Music)
        {
            UpdateIcon(pers.SavedData.MusicEnabled);
        }
        else
        {
            UpdateIcon(pers.SavedData.SfxEnabled);
        }
    }

    void UpdateIcon(bool newState)
    {
        if (newState)
        {
            Icon.sprite = onStateSprite;
        }
        else
        {
            Icon.sprite = OffStateSprite;
        }

    }

    void Toggle()
    {
        bool newState = false;
        if (Type == AudioGroup.Music)
        {
            // The chained assignment flips the saved flag and captures the new value in one step,
            // so the icon always matches what is stored.
            newState = pers.SavedData.MusicEnabled = !pers.SavedData.MusicEnabled;
        }
        else
        {
            newState = pers.SavedData.SfxEnabled = !pers.SavedData.SfxEnabled;
        }
        UpdateIcon(newState);

        pers.Save();
    }

    public enum AudioGroup
    {
        Music,
        Sfx
    }
}
