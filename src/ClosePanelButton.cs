using System.Collections;
using fenladex.gui;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Closes its panel: plays the panel's Anims out, waits for them, then destroys it.
/// </summary>
public class ClosePanelButton : MonoBehaviour
{
    // When null, the panel is the object right under the Canvas that holds this button.
    public GameObject Panel;

    void Start()
    {
        GetComponent<Button>().onClick.AddListener(() => StartCoroutine(Close()));
    }

    public IEnumerator Close()
    {
        if (Panel == null)
        {
            Transform t = transform;
            while (t.parent.GetComponent<Canvas>() == null)
                t = t.parent;
            Panel = t.gameObject;
        }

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
