using System.Collections;
using fenladex.gui;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Closes its panel: plays the panel's Anims out, waits for them, then destroys it.
/// </summary>
public class ClosePanelButton : MonoBehaviour
{
    public GameObject Panel;

    void Start()
    {
        GetComponent<Button>().onClick.AddListener(() => StartCoroutine(Close()));
    }

    public IEnumerator Close()
    {
        var anims = Panel.GetComponentsInChildren<Anim>();
        int doneCount = 0;
        foreach (var anim in anims)
        {
            anim.Done += () => doneCount++;
            anim.StartAnim(Anim.InOut.Out);
        }

        while (doneCount < anims.Length)
            yield return null;

        Destroy(Panel);
    }
}
