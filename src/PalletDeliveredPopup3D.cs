/*
 * Fills a 3D delivery summary from the Mevent stored on its Link: a title per pallet type, then
 * time, damage and total pay rows computed by ScoreCalculator from the delivered pallet.
 */
using UnityEngine;

public class PalletDeliveredPopup3D : MonoBehaviour
{
    public TextMesh Title;
    public TextMesh Stats1;
    public TextMesh Stats2;
    public TextMesh Stats3;
    public TextMesh StatsValue1;
    public TextMesh StatsValue2;
    public TextMesh StatsValue3;

    void Start()
    {
        var mevent = GetComponent<Link>().Get<Mevent>();

        //Time since first forked!
        var pallet = mevent.Pallet;
        ScoreCalculator scoreCalc = new ScoreCalculator(pallet);

        //Set texts
        Title.text = Localization.Get("pallet_" + mevent.Pallet.PalletType + "_Delivered");

        Stats1.text = Localization.Get("stats_time");
        Stats2.text = Localization.Get("stats_damage");
        Stats3.text = Localization.Get("stats_totalpay");

        // Both reductions are negated before formatting, and the elapsed time is rounded to whole
        // seconds.
        StatsValue1.text = Localization.Get("stats_time_value", -scoreCalc.TimeReduction, Mathf.RoundToInt(pallet.TimeSinceFirstForked));
        StatsValue2.text = Localization.Get("stats_damage_value", -scoreCalc.DamageReduction);
        StatsValue3.text = Localization.Get("stats_totalpay_value", scoreCalc.TotalScore);

    }
}
