using System.Collections.Generic;

/// <summary>
/// The ranks in order, reached by the number of delivered pallets.
/// </summary>
public static class Promotions
{
    static readonly List<RankConfig> Ranks = new List<RankConfig>
    {
        new RankConfig("Trainee", 1),
        new RankConfig("Apprentice", 3),
        new RankConfig("Driver", 6),
        new RankConfig("Senior Driver", 10),
        new RankConfig("Foreman", 15),
        new RankConfig("Supervisor", 25),
        new RankConfig("Warehouse Manager", 40),
        new RankConfig("Logistics Director", 60),
    };

    /// <summary>
    /// The first rank not yet held and the deliveries still missing; null and 0 once the last is held.
    /// </summary>
    public static RankConfig GetNextRank(out int numToNextRank)
    {
        int delivered = Dependencies.Get<Persistent>().SavedData.PalletsDelivered;
        foreach (var rank in Ranks)
        {
            if (rank.Deliveries > delivered)
            {
                numToNextRank = rank.Deliveries - delivered;
                return rank;
            }
        }

        numToNextRank = 0;
        return null;
    }

    /// <summary>
    /// Raises NewRank when the deliveries have just reached a rank.
    /// </summary>
    public static void DispatchNewRank()
    {
        int delivered = Dependencies.Get<Persistent>().SavedData.PalletsDelivered;
        var rank = Ranks.Find(r => r.Deliveries == delivered);
        if (rank != null)
            MeventDispatcher<Mevent>.Instance.DispatchMevent(new Mevent(Mevent.MeventType.NewRank) { Rank = rank });
    }
}
