/*
 * Lets the player customize the menu forklift on PC, with one selector for each position except
 * Fork, each opened on the saved choice. It uses the same preview-then-revert handling and camera
 * zoom as CustomizePanel, but picks are locked by achievements rather than purchases. An option
 * whose mapped achievement isn't achieved yet is previewed on the forklift in a highlight colour.
 * The stored setting is then put back, and a localized line names the achievement to earn.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Assets.Scripts.Achievements;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class CustomizePanelPC : MonoBehaviour
{
    public Transform ButtonContainer;
    public GameObject OptionSelectorPrefab;
    public Text UnlockText;

    CustomizeSettings customizeSettings;
    SavedData savedData;

    GameObject menuForkliftGo;

    /// <summary>
    /// Links each selector back to its position for OptionChanged and UpdateSelectors.
    /// </summary>
    Dictionary<OptionSelector, CustomizablePosition> partMap;

    OptionSelector lastOptionChanged;

    void Start()
    {
        // Cleared so no unlock hint shows until a locked option is picked.
        this.UnlockText.text = string.Empty;
        this.menuForkliftGo = Dependencies.Get<MenuForklift>().gameObject;

        savedData = Dependencies.Get<Persistent>().SavedData;
        customizeSettings = savedData.CustomizeSettings;

        partMap = new Dictionary<OptionSelector, CustomizablePosition>();

        foreach (CustomizablePosition position in Enum.GetValues(typeof(CustomizablePosition)))
        {
            if (position == CustomizablePosition.Fork)
                continue;

            var newGo = Instantiate(OptionSelectorPrefab);
            newGo.transform.SetParent(ButtonContainer, false);

            var options = new List<KeyValuePair<int, string>>();
            var currentOption = customizeSettings.GetSetting(position);
            int currIndex = 0;
            foreach (var c in CustomizeMap.OptionsForPosition(position))
            {
                if (c == currentOption)
                    currIndex = options.Count;
                options.Add(new KeyValuePair<int, string>((int)c, c.ToString().SplitCamelCase()));
            }

            var selector = newGo.GetComponent<OptionSelector>();
            selector.Init(options, position.ToString(), currIndex);
            selector.Changed += OptionChanged;

            partMap[selector] = position;
        }

        DOTween.To(() => Camera.main.fieldOfView, x => Camera.main.fieldOfView = x, 40f, 1).SetEase(Ease.InOutCubic);
    }

    #region pc only
    void UpdateSelectors(OptionSelector skip)
    {
        foreach (var k in partMap.Keys)
        {
            if (k == skip)
                continue;

            Customizables setting = customizeSettings.GetSetting(partMap[k]);
            for (int i = 0; i < k.Options.Count; ++i)
            {
                if (k.Options[i].Key == (int)setting)
                {
                    // Resyncs the other selectors to their stored settings in white, clearing a
                    // highlight left by an earlier reverted pick.
                    k.SelectedIndex = i;
                    k.SelectedText.color = Color.white;
                    break;
                }
            }
        }
    }

    // ret: state is ok, or an unlock is needed
    bool UpdateOptionState(OptionSelector sender)
    {
        Customizables selected = (Customizables)sender.Selected.Key;
        string val = selected.ToString();
        bool needsUnlock = false;

        Achievements.AchievementType achiType = CustomizeMap.GetAchiForCustomizable(selected);
        Achievements.AchievementData achi = null;
        // Options mapped to None have no achievement, so they stay unlocked.
        if (achiType != Achievements.AchievementType.None)
            achi = Dependencies.Get<Achievements.AchievementsManager>().GetAchievement(achiType);

        // A missing achievement record also counts as unlocked; only a found record with Achived
        // at 0 locks the option.
        if (achi != null && achi.Achived == 0)
        {
            needsUnlock = true;
            // Formats the localized unlock message with the achievement's title, looked up under
            // its TextKey plus "_title".
            this.UnlockText.text = Localization.Get("achi_unlock", Localization.Get(achi.TextKey + "_title"));
            this.UnlockText.color = new Color(1f, 0.7f, 0.1f);
            sender.SelectedText.color = new Color(1f, 0.7f, 0.1f);
        }
        else
        {
            this.UnlockText.text = string.Empty;
            sender.SelectedText.color = Color.white;
        }

        return !needsUnlock;
    }
    #endregion

    void OptionChanged(OptionSelector sender)
    {
        this.lastOptionChanged = sender;

        var pair = sender.Selected;
        var cp = partMap[sender];
        var selected = (Customizables)pair.Key;
        var oldSelection = customizeSettings.GetSetting(cp);
        // Stored before UpdateGraphics so the forklift previews the pick. If the pick is locked,
        // only the stored value is reverted, leaving the preview until the next change or until
        // OnDestroy.
        customizeSettings.SetSetting(cp, selected);
        UpdateGraphics();


        bool stateOk = UpdateOptionState(sender);
        if (!stateOk)
            customizeSettings.SetSetting(cp, oldSelection); // restore

        UpdateSelectors(sender);

    }

    void UpdateGraphics()
    {
        if (menuForkliftGo == null)
            return;

        var comps = menuForkliftGo.GetComponentsInChildren<CustomizablePart>();
        foreach (var c in comps)
            c.UpdateChild();
    }

    void OnDestroy()
    {
        DOTween.To(() => Camera.main.fieldOfView, x => Camera.main.fieldOfView = x, 50f, 1).SetEase(Ease.InOutCubic);

        // Redraws from the stored settings, dropping any locked preview.
        UpdateGraphics();
        Dependencies.Get<Persistent>().Dirty = true;

    }
}
