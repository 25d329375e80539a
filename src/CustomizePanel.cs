/*
 * Builds the mobile customization screen, with one option selector for each forklift position,
 * each opened on the saved choice and routed to OptionChanged. A pick is stored and shown on the
 * menu forklift at once. If the pick's name matches a store product that isn't owned, the stored
 * value is put back, the pick stays on screen as a highlighted preview, and an unlock button
 * slides in for that product. A completed purchase replays the last change, so a pick that is now
 * owned is kept.
 */
using Assets.Scripts.Achievements;
using DG.Tweening;
using fenladex;
using fenladex.gui;
using Rewired;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class CustomizePanel : MonoBehaviour
{
    public Transform ButtonContainer;
    public GameObject OptionSelectorPrefab;
    public Button UnlockButton;

    CustomizeSettings customizeSettings;
    SavedData savedData;

    GameObject menuForkliftGo;

    /// <summary>
    /// The only link from a selector event back to the position it edits; UpdateSelectors also
    /// walks its keys.
    /// </summary>
    Dictionary<OptionSelector, CustomizablePosition> partMap;

    class UnlockButtonData
    {
        public Button Button;
        public IAPButton IAPButton;
        public Anim Anim;
    }
    UnlockButtonData unlockBtn = new UnlockButtonData();

    Array possibleIapProducts;

    /// <summary>
    /// Replayed by OnPurchaseCompleted, so the pick that led to a purchase is applied again once
    /// the product is owned.
    /// </summary>
    OptionSelector lastOptionChanged;

    void Start()
    {
        Dependencies.Get<Purchaser>().OnPurchaseCompleted += OnPurchaseCompleted;

        this.menuForkliftGo = Dependencies.Get<MenuForklift>().gameObject;

        savedData = Dependencies.Get<Persistent>().SavedData;
        customizeSettings = savedData.CustomizeSettings;

        partMap = new Dictionary<OptionSelector, CustomizablePosition>();

        foreach (CustomizablePosition position in Enum.GetValues(typeof(CustomizablePosition)))
        {
            // Fork gets no selector, so this panel never edits it.
            if (position == CustomizablePosition.Fork)
                continue;

            var newGo = Instantiate(OptionSelectorPrefab);
            newGo.transform.SetParent(ButtonContainer, false);

            var options = new List<KeyValuePair<int, string>>();
            var currentOption = customizeSettings.GetSetting(position);
            // With options A, B, C and B saved, this becomes 1; a saved value that isn't offered
            // leaves the first option selected.
            int currIndex = 0;
            foreach (var c in CustomizeMap.OptionsForPosition(position))
            {
                if (c == currentOption)
                    currIndex = options.Count;
                // Key holds the enum's int value, which the other methods cast back to
                // Customizables.
                options.Add(new KeyValuePair<int, string>((int)c, c.ToString().SplitCamelCase()));
            }

            var selector = newGo.GetComponent<OptionSelector>();
            selector.Init(options, position.ToString(), currIndex);
            selector.Changed += OptionChanged;

            partMap[selector] = position;
        }

        this.unlockBtn.Button = UnlockButton;
        this.unlockBtn.IAPButton = UnlockButton.GetComponent<IAPButton>();
        this.unlockBtn.Anim = UnlockButton.GetComponent<Anim>();

        // Hidden instantly so the button appears only after a locked option is picked.
        this.unlockBtn.Anim.StartAnim(Anim.InOut.Out, doInstantly: true);

        possibleIapProducts = Enum.GetValues(typeof(ProductId));

        // Field of view eases to 40 over one second; OnDestroy eases it back to 50.
        DOTween.To(() => Camera.main.fieldOfView, x => Camera.main.fieldOfView = x, 40f, 1).SetEase(Ease.InOutCubic);
    }

    #region mobile only
    void OnPurchaseCompleted(PurchaseEventArgs result)
    {
        OptionChanged(this.lastOptionChanged);
    }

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
                    // Reset to the stored value in white, which clears a highlight left on a
                    // selector whose locked pick was reverted earlier.
                    k.SelectedIndex = i;
                    k.SelectedText.color = Color.white;
                    break;
                }
            }
        }
    }

    // ret: state is ok, or a purchase is needed
    bool UpdateOptionState(OptionSelector sender)
    {
        Customizables selected = (Customizables)sender.Selected.Key;
        string val = selected.ToString();
        bool needsPurchase = false;

        bool isIap = false;
        ProductId iapProductId = ProductId.NoAds;

        // Matching is by name only: an option counts as a purchase when some ProductId has the
        // same name.
        foreach (ProductId c in possibleIapProducts)
        {
            if (c.ToString() == val)
            {
                isIap = true;
                iapProductId = c;
                break;
            }
        }

        if (isIap && !savedData.HasProduct(iapProductId))
        {
            needsPurchase = true;
            unlockBtn.IAPButton.ProductId = iapProductId;
            unlockBtn.IAPButton.UpdateTextFromDescription();

            sender.SelectedText.color = new Color(1f, 0.7f, 0.1f);
        }
        else
        {
            sender.SelectedText.color = Color.white;
        }

        if (needsPurchase)
            unlockBtn.Anim.StartAnim(Anim.InOut.In, doInstantly: false);
        else
            unlockBtn.Anim.StartAnim(Anim.InOut.Out, doInstantly: false);

        // False tells OptionChanged to revert the stored setting.
        return !needsPurchase;
    }
    #endregion

    void OptionChanged(OptionSelector sender)
    {
        this.lastOptionChanged = sender;

        var pair = sender.Selected;
        var cp = partMap[sender];
        var selected = (Customizables)pair.Key;
        var oldSelection = customizeSettings.GetSetting(cp);
        // Stored before UpdateGraphics so the forklift shows the pick even when it is locked. Only
        // the stored value is reverted afterwards, so that preview stays until the next change or
        // until OnDestroy redraws.
        customizeSettings.SetSetting(cp, selected);
        UpdateGraphics();


        bool stateOk = UpdateOptionState(sender);
        if (!stateOk)
            customizeSettings.SetSetting(cp, oldSelection); // restore

        // Sender is skipped so it keeps showing its previewed locked pick.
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

        Dependencies.Get<Purchaser>().OnPurchaseCompleted -= OnPurchaseCompleted;
    }
}
