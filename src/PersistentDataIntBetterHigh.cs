/*
 * Keeps a per-level best integer mirrored across every registered data provider and only ever
 * raises stored values. Keys are the instance key, an underscore, then the level name. Reads
 * return the highest value found among the providers, and setBetterValue copies that highest value
 * back into all of them. When the instance key equals the level-score prefix, the same best is
 * also pushed to the parse register, keyed by the bare level name and again only if it is higher.
 */
using System.Collections.Generic;

public class PersistentDataIntBetterHigh : PersistentDataBase<int>
{
    protected List<DataProviderBase> providers;
    protected DataRegisterParse parseRegister;

    public PersistentDataIntBetterHigh(string key) :
            base(key)
    {
        providers = ElmeNex.BubbleShooter.Internal.SingletonGameObject<PersistentDataSystem>.Instance.dataProviders;
        parseRegister = ElmeNex.BubbleShooter.Internal.SingletonGameObject<PersistentDataSystem>.Instance.parseDataRegister;
    }

    public override int getValue(string levelName)
    {
        return getBetterValue(levelName);
    }

    public override void setValue(string levelName, int newVal)
    {
        DataProviderBase provider;
        string key = getLevelRelativeKey(levelName);
        for (int i = 0; i < providers.Count; i++)
        {
            provider = providers[i];
            // This only raises values: a lower newVal leaves a provider untouched, so a stored 500
            // with newVal 300 stays 500.
            if (newVal > provider.getIntValue(key))
            {
                provider.setIntValue(key, newVal);
            }
        }
        if(this.key == PersistentDataSystem.key_prefix_levelScore){
          if(newVal > parseRegister.getIntValue(levelName))
            parseRegister.setIntValue(levelName, newVal);
        }
    }

    protected override int getBetterValue(string levelName)
    {
        string key = getLevelRelativeKey(levelName);
        // At least one provider is required, because the first one seeds the maximum.
        int better = providers[0].getIntValue(key);
        int nextVal;
        for (int i = 1; i < providers.Count; i++)
        {
            nextVal = providers[i].getIntValue(key);
            if (nextVal > better)
            {
                better = nextVal;
            }
        }

        return better;
    }

    public override void setBetterValue(string levelKey)
    {
        int better = getBetterValue(levelKey);
        for (int i = 0; i < providers.Count; i++)
        {
            // Writes under levelKey as given, so afterwards every provider holds the same best
            // value.
            providers[i].setIntValue(levelKey, better);
        }
        if(key == PersistentDataSystem.key_prefix_levelScore){
            string levelName = getLevelNameFromLevelRelativeKey(levelKey);
            if(better > parseRegister.getIntValue(levelName))
                parseRegister.setIntValue(levelName, better);
        }
    }

    public override void deleteValue(string levelName){
        DataProviderBase provider;
        for (int i = 0; i < providers.Count; i++)
        {
            provider = providers[i];
            provider.deleteKey(getLevelRelativeKey(levelName));
        }

    }

    protected string getLevelRelativeKey(string levelName)
    {
        // Names that already contain the key pass through unchanged, so with key "score" both "L5"
        // and "score_L5" map to "score_L5".
        if (levelName.Contains(key))
            return levelName;
        return key + '_' + levelName;
    }

    protected string getLevelNameFromLevelRelativeKey(string levelKey)
    {
        // Removes the prefix and its separator. With key "score", "score_L5" becomes "L5".
        return levelKey.Replace(key + '_', string.Empty);
    }
}
