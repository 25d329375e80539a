/*
 * Scores a delivered pallet out of MaxPalletScore.
 */
using UnityEngine;

public class ScoreCalculator {

    public ScoreCalculator(Pallet pallet)
    {
        Pallet = pallet;
    }

    public Pallet Pallet { get; set; }

    public const int MaxPalletScore = 100;

    public int DamageReduction { get { return Mathf.RoundToInt(Pallet.Damage * 2); } }
    public int TimeReduction { get { return Mathf.RoundToInt(Pallet.TimeSinceFirstForked * 0.5f); } }

    public int TotalScore { 
        get {
            // For example, Damage 10 gives 20 and 30 seconds gives 15, so the score is 65; the
            // result is clamped to 0..100.
            int score = MaxPalletScore - DamageReduction - TimeReduction;
            score = Mathf.Clamp(score, 0, MaxPalletScore);
            return score;
        }
    }
}
