/*
 * Tallies shot outcomes and shows a combo word when the turns provider reports its focus data
 * depleted. Each finished focus data adds orphans, matched bubbles and objective pivots, and grows
 * or resets a streak. On depletion, the highest-priority entry whose enabled thresholds are met
 * spawns its prefab under this object, and the per-cycle totals are cleared. Separately, any
 * multiplier of 3 or more spawns a multiplier word.
 */
using UnityEngine;
using ElmeNex.BubbleShooter;
using System.Collections.Generic;



/// <summary>
/// One combo word entry: each check flag enables its threshold, the entry qualifies when any
/// enabled threshold is reached, and priority decides between entries that qualify together.
/// </summary>
[System.Serializable]
public class ComboWordByPerformance
{
    public string description;

    public int priority;


    public bool checkMatched;
    public int matched;
    public bool checkOrphaned;
    public int orphaned;
    public bool checkObjectivePivot;
    public int objectivePivot;
    public bool checkComboCount;
    public int matchComboCount;

    public GameObject prefab;
}

public class TurnsDataHandler : BubbleShooterMonoBehaviour
{
    /// <summary>
    /// Totals for the current cycle; depletion clears all but comboCount, which carries over until
    /// a focus data without matches or a combo-count word resets it.
    /// </summary>
    protected int matched;
    protected int orphans;
    protected int comboCount;
    protected int matchedObjectivePivots;

    public List<ComboWordByPerformance> comboWordData = new List<ComboWordByPerformance>();
    public GameObject multiPrefab;


    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        this.main.turnsProvider.OnFocusDataDepleted.AddListener(OnFocusDataDepleted);
        this.main.turnsProvider.OnFocusDataEnded.AddListener(OnFocusDataEnded);
        this.gameConditionsManager.OnMulti.AddListener(multiplierGet);
        // Turns drops the OnMulti listeners at every game end, so each game start hooks it again.
        this.main.OnBubbleGameStartReady.AddListener(HookMultiplier);
    }

    /// <summary>
    /// Removing first keeps multiplierGet from being attached twice when the listener added in
    /// OnEnable is still present at game start.
    /// </summary>
    protected void HookMultiplier()
    {
        this.gameConditionsManager.OnMulti.RemoveListener(multiplierGet);
        this.gameConditionsManager.OnMulti.AddListener(multiplierGet);
    }

    protected override void OnDisable()
    {

        this.main.turnsProvider.OnFocusDataDepleted.RemoveListener(OnFocusDataDepleted);
        this.main.turnsProvider.OnFocusDataEnded.RemoveListener(OnFocusDataEnded);
        this.gameConditionsManager.OnMulti.RemoveListener(multiplierGet);
        this.main.OnBubbleGameStartReady.RemoveListener(HookMultiplier);

        base.OnDisable();
    }

    protected void OnFocusDataDepleted()
    {
        // choose the word and instantiate its prefab under this gameobject
        Debug.Log("ended focus data with " + matched + " matched and " + orphans + " orphans");
        if (HasComboWord())
        {
            ShowDescription();
        }

        this.matched = 0;
        this.orphans = 0;
        this.matchedObjectivePivots = 0;
    }

    protected void OnFocusDataEnded(FocusData fd)
    {
        // add the orphan number of this focus data
        orphans += fd.fdResult.orphaned;

        // if this data had matched balls, add the matched bubbles number too
        // and also check if a collapse happened. If not, this data ruins the combo
        if (fd.alreadyMatched.Count > 0)
        {
            matched += fd.fdResult.matched;
            // also check if row is already free and if so, it means that this last move freed a line
            if (fd.matchedObjectivePivots > 0)
            {
                matchedObjectivePivots += fd.matchedObjectivePivots;
            }
            comboCount++;
        }        
        else
        {
            comboCount = 0;
        }
    }

    /// <summary>
    /// Returns true as soon as any entry meets one of its enabled thresholds; an empty list gives
    /// false.
    /// </summary>
    protected bool HasComboWord()
    {
        foreach (ComboWordByPerformance wd in comboWordData){
            if ((wd.checkMatched && matched >= wd.matched) || 
                (wd.checkOrphaned && orphans >= wd.orphaned) || 
                (wd.checkObjectivePivot && matchedObjectivePivots >= wd.objectivePivot) || 
                (wd.checkComboCount && comboCount >= wd.matchComboCount) )
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Keeps the first qualifying entry and replaces it only on strictly higher priority, so ties
    /// go to the earlier one. Example: A (priority 1, matched 5) and B (priority 2, orphaned 3); 6
    /// matched and 4 orphans picks B, 6 matched and 1 orphan picks A.
    /// </summary>
    protected ComboWordByPerformance GetWordData()
    {
        ComboWordByPerformance ret = null;
        foreach (ComboWordByPerformance wd in comboWordData)
        {
            if ((wd.checkMatched && matched >= wd.matched) ||
                   (wd.checkOrphaned && orphans >= wd.orphaned) ||
                    (wd.checkObjectivePivot && matchedObjectivePivots >= wd.objectivePivot) ||
                    (wd.checkComboCount && comboCount >= wd.matchComboCount))
            {
                if (ret == null)
                {
                    ret = wd;
                }
                else if (ret.priority < wd.priority)
                {
                    ret = wd;
                }
            }
        }

        return ret;
    }

    /// <summary>
    /// The prefab must carry a ComboWorldHandler, which is fetched and played. A word chosen with
    /// its combo-count check on resets the streak, so that streak cannot pick it again next cycle.
    /// </summary>
    protected void ShowDescription()
    {
        ComboWordByPerformance cwBP = GetWordData();
        if (cwBP != null)
        {
            GameObject go = InstantiateWordPrefab(cwBP.prefab);

            ComboWorldHandler cwh = go.GetComponent<ComboWorldHandler>();
            cwh.Play();
            if (cwBP.checkComboCount)
            {
                comboCount = 0;
            }
        }
    }

    /// <summary>
    /// The copy is parented here, and this object's own local position is reused as the copy's
    /// local position in this object's space.
    /// </summary>
    protected GameObject InstantiateWordPrefab(GameObject prefab)
    {
        GameObject go = GameObject.Instantiate(prefab);
        go.transform.SetParent(this.transform);
        go.transform.localPosition = this.transform.localPosition;
        return go;
    }

    /// <summary>
    /// Returns the last entry in list order whose matched threshold is at or below the focus data's
    /// matched count, ignoring flags and priority; null if none qualifies.
    /// </summary>
    protected ComboWordByPerformance GetComboWord(FocusData fd)
    {
        ComboWordByPerformance ret = null;

        foreach (ComboWordByPerformance cwBP in comboWordData)
        {
            if (cwBP.matched <= fd.fdResult.matched)
            {
                ret = cwBP;
            }
        }

        return ret;
    }

    /// <summary>
    /// Only multipliers of 3 or more spawn the multiplier word, which plays with that value;
    /// atMaxMultiplierLevel is not read.
    /// </summary>
    protected void multiplierGet(bool atMaxMultiplierLevel, int multiplier)
    {
        if (multiplier >= 3)
        {
            GameObject go = InstantiateWordPrefab(this.multiPrefab);

            MultiComboWorldHandler cwh = go.GetComponent<MultiComboWorldHandler>();
            cwh.Play(multiplier);
        }





    }



    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
}
