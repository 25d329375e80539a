/*
 * Cycles through a list of id and label pairs with next and previous buttons, wrapping at both
 * ends and showing the selected label. Init must run before any click or index change, since the
 * selection reads from Options. Each button step raises Changed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OptionSelector : MonoBehaviour
{
    public delegate void ChangedEventHandler (OptionSelector sender);
    public event ChangedEventHandler Changed;

    public bool OptionValid { get; set; }

    public Text TitleText;
    public Text SelectedText;

    public Button NextBtn;
    public Button PrevBtn;

    public List<KeyValuePair<int, string>> Options { get; private set; }

    public KeyValuePair<int, string> Selected
    {
        get { return Options[index];}
    }

    private int index;


    // Use this for initialization
    void Start()
    {
        // Add button listeners
        NextBtn.onClick.AddListener(OnNext);
        PrevBtn.onClick.AddListener(OnPrev);
    }

    void OnNext()
    {
        index++;
        UpdateSelection();
        if (Changed != null)
        {
            Changed(this);
        }
    }

    void OnPrev()
    {
        index--;
        UpdateSelection();
        if (Changed != null)
        {
            Changed(this);
        }
    }

    void UpdateSelection()
    {
        // Wraps the index into range. Stepping back from 0 with 5 options gives -1, then 4;
        // stepping past the end gives 5 % 5 = 0.
        if (index < 0)
        {
            index += Options.Count;
        }
        index = index % Options.Count;
        SelectedText.text = Selected.Value;
    }

    public void Init(List<KeyValuePair<int, string>> options, string titleText, int startIndex)
    {
        index = startIndex;
        Options = options;
        TitleText.text = titleText;
        UpdateSelection();
    }

    /// <summary>
    /// Setting the index directly updates the label without raising Changed.
    /// </summary>
    public int SelectedIndex
    {
        set
        {
            index = value;
            UpdateSelection();
        }
    }
}
