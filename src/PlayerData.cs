/// <summary>
/// Holds a single public Sunsets count and has no behaviour.
/// </summary>
public class PlayerData
{
    public int Sunsets;
}
