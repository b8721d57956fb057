/// <summary>
/// Reads and writes ints whose key is supplied on every call rather than fixed. It uses the
/// player-prefs provider, which the constructor fetches once from the PersistentDataSystem
/// singleton.
/// </summary>
public class PersistentDataIntLocalParamKey: PersistentDataBase<int>
{
    protected DataProviderPlayerPrefs localProvider;

    public PersistentDataIntLocalParamKey()
    {
        localProvider = ElmeNex.BubbleShooter.Internal.SingletonGameObject<PersistentDataSystem>.Instance.playerPrefsDataProvider;
    }
    
    public override int getValue(string param)
    {
        return localProvider.getIntValue(param);
    }

    public override void setValue(string param, int newVal)
    {
        localProvider.setIntValue(param, newVal);
    }
}
