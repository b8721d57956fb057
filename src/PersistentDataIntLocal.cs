/// <summary>
/// Reads and writes one int under the fixed key given at construction. It goes through the
/// player-prefs data provider, which the constructor takes once from the PersistentDataSystem
/// singleton.
/// </summary>
public class PersistentDataIntLocal : PersistentDataBase<int>
{
    protected DataProviderPlayerPrefs localProvider;

    public PersistentDataIntLocal(string key) :
            base(key)
    {
        localProvider = ElmeNex.BubbleShooter.Internal.SingletonGameObject<PersistentDataSystem>.Instance.playerPrefsDataProvider;
    }

    public override int getValue()
    {
        return localProvider.getIntValue(key);
    }

    public override void setValue(int newVal)
    {
        localProvider.setIntValue(key, newVal);
    }
}
