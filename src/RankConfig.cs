/// <summary>
/// A rank and the number of delivered pallets that reaches it.
/// </summary>
public class RankConfig
{
    public string Name;
    public int Deliveries;

    public RankConfig(string name, int deliveries)
    {
        Name = name;
        Deliveries = deliveries;
    }
}
