/// <summary>
/// Reads and writes one string under the fixed constructor key. The provider field is typed as
/// DataProviderBase but holds the player-prefs provider from the PersistentDataSystem singleton.
/// </summary>
public class PersistentDataStringLocal : PersistentDataBase<string>
{
    protected DataProviderBase localProvider;

    public PersistentDataStringLocal(string key) :
            base(key)
    {
        localProvider = ElmeNex.BubbleShooter.Internal.SingletonGameObject<PersistentDataSystem>.Instance.playerPrefsDataProvider;
    }

    public override string getValue()
    {
        return localProvider.getStringValue(key);
    }

    public override void setValue(string newVal)
    {
        localProvider.setStringValue(key, newVal);
    }
}
