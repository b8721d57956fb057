/// <summary>
/// Reads, writes and deletes bools whose key is passed on each call instead of being fixed. Every
/// call goes through the player-prefs provider, which the constructor takes once from the
/// PersistentDataSystem singleton.
/// </summary>
public class PersistentDataBoolLocalKeyParam: PersistentDataBase<bool>
{
    protected DataProviderPlayerPrefs localProvider;

    public PersistentDataBoolLocalKeyParam()
    {
        localProvider = ElmeNex.BubbleShooter.Internal.SingletonGameObject<PersistentDataSystem>.Instance.playerPrefsDataProvider;
    }

    public override bool getValue(string param)
    {
        return localProvider.getBoolValue(param);
    }

    public override void setValue(string param, bool newVal)
    {
        localProvider.setBoolValue(param, newVal);
    }

    public override void deleteValue(string param)
    {
        localProvider.deleteKey(param);	
    }
}
