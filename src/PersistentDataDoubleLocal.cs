/// <summary>
/// Keeps a string value, not a number, under the fixed key given at construction. It reads and
/// writes through the player-prefs provider, which the constructor fetches once from the
/// PersistentDataSystem singleton.
/// </summary>
public class PersistentDataDoubleLocal : PersistentDataBase<string>
{
    protected DataProviderPlayerPrefs localProvider;

    public PersistentDataDoubleLocal(string key) :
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
