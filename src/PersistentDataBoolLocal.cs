/// <summary>
/// Reads and writes one bool under the fixed key given at construction. It goes through the
/// player-prefs data provider, which the constructor fetches once from the PersistentDataSystem
/// singleton.
/// </summary>
public class PersistentDataBoolLocal : PersistentDataBase<bool>
{
    protected DataProviderPlayerPrefs localProvider;

    public PersistentDataBoolLocal(string key) :
            base(key)
    {
        localProvider = ElmeNex.BubbleShooter.Internal.SingletonGameObject<PersistentDataSystem>.Instance.playerPrefsDataProvider;
    }

    public override bool getValue()
    {
        return localProvider.getBoolValue(key);
    }

    public override void setValue(bool newVal)
    {
        localProvider.setBoolValue(key, newVal);
    }
}
