/*
 * Spawns pooled effects in response to bubble and bullet events. LPEffectSpawnBase groups fxData
 * by event once in Awake. InstantiateEffects then takes each entry's prefab from LPEffectsPool
 * under the bubble's id, places it by its position mode, and sets follow, rotation, state, type
 * and die callback. LPBulletEffect uses this to spawn SHOOTED effects at the shooter when the shot
 * bubble is its own bullet.
 */
using System.Collections.Generic;
using UnityEngine;
using ElmeNex.BubbleShooter.Internal;
using ElmeNex.BubbleShooter;


public class LPBulletEffect : LPEffectSpawnBase
{
    [SerializeField]
    private BubbleBullet bullet;
    protected override void OnEnable()
    {
        base.OnEnable();
        if (bullet == null)
        {
            bullet = GetComponent<BubbleBullet>();
        }
    }
    

    public virtual void OnShootStart(NewShooter nshooter, BubbleBullet bullet)
    {
        // Only reacts when the fired bubble is this component's bullet. The effect is placed at
        // the shooter in NORMAL state.
        if (nshooter.selectedBubble == this.bullet)
        {
            InstantiateEffects(LPEffectEvent.SHOOTED, nshooter.selectedBubble.bubbleId,  BubbleState.NORMAL, nshooter.selectedBubble.bData.bubbleType, nshooter.transform);
        }
		
    }

    /// <summary>
    /// Removes OnShootStart from main.OnBulletShot before base teardown.
    /// </summary>
    protected override void OnDisable()
    {
        main.OnBulletShot.RemoveListener(OnShootStart);

        base.OnDisable();
    }
}

public enum LPEffectEvent {
    NOT_SET = 0,
    SPAWN,
    MATCHED,
    ORPHAN,
    IMPACT,
    HIT,
    SHOOTED,
    IMPACTED,
    REPLACE,
    INDIRECT_IMPACT
}

[System.Serializable]
public class LPEffectData {
    public LPEffectEvent onEvent = LPEffectEvent.NOT_SET;
    public LPEffectPosition position;
    public BubbleExplosionFX prefab;
    public bool initialFollow;
    public Transform initialFollowed;
}

public class LPEffectSpawnBase : BubbleShooterMonoBehaviour
{
	
	public List<LPEffectData> fxData = new List<LPEffectData>();

	private Dictionary<LPEffectEvent, List<LPEffectData>> fxDataByEvent = new Dictionary<LPEffectEvent, List<LPEffectData>>();

	protected override void Awake()
	{
		base.Awake();
		CreateCache();
	}

	protected override void OnEnable()
	{
		base.OnEnable();
	}

	/// <summary>
	/// Pre-creates a list for each event except NOT_SET so lookups in InstantiateEffects never
	/// miss. It runs once in Awake, so later edits to fxData are not seen.
	/// </summary>
	protected void CreateCache() {
		int count = fxData.Count;

		fxDataByEvent[LPEffectEvent.SPAWN] = new List<LPEffectData>();
		fxDataByEvent[LPEffectEvent.IMPACT] = new List<LPEffectData>();
		fxDataByEvent[LPEffectEvent.MATCHED] = new List<LPEffectData>();
		fxDataByEvent[LPEffectEvent.ORPHAN] = new List<LPEffectData>();
		fxDataByEvent[LPEffectEvent.SHOOTED] = new List<LPEffectData>();
		fxDataByEvent[LPEffectEvent.HIT] = new List<LPEffectData>();
		fxDataByEvent[LPEffectEvent.IMPACTED] = new List<LPEffectData>();
		fxDataByEvent[LPEffectEvent.REPLACE] = new List<LPEffectData>();
		fxDataByEvent[LPEffectEvent.INDIRECT_IMPACT] = new List<LPEffectData>();

		for (int i = 0; i < count; i++)
		{
			LPEffectData l = fxData[i];
			// Every fxData entry needs an event other than NOT_SET; that key has no list here and
			// the indexer throws.
			fxDataByEvent[l.onEvent].Add(l);
		}
	}

	/// <summary>
	/// Spawns one effect per entry for the event but returns only the last one, or null when the
	/// event has no entries.
	/// </summary>
	public virtual BubbleExplosionFX InstantiateEffects(LPEffectEvent e, int bubbleId, BubbleState bubbleState, BubbleType bubbleType, Transform b, OnDieCallback dieCallback = null, HexGrid hexGrid = null){
		LPEffectData l;
		BubbleExplosionFX effect =null;
		
		int count = fxDataByEvent[e].Count;
		if (count > 0  ) {
			for (int i = 0; i < count; i++)
			{
				l = fxDataByEvent[e][i];
				effect = LPEffectsPool.Instance.GetEffect(bubbleId, l.prefab);
				// TOPARENT parents to the grid's parent and HEXGRID to the grid, both keeping
				// world position, then moves the effect to the bubble. Without a grid, the effect
				// keeps its current parent but is still moved. Any other mode parents the effect
				// under this component at its local origin.
				if (l.position == LPEffectPosition.TOPARENT)
				{
					if (hexGrid != null)
					{
						effect.transform.SetParent(hexGrid.transform.parent, true);
					}
					effect.transform.position = b.position;
				}
				else if (l.position == LPEffectPosition.HEXGRID)
				{
					if (hexGrid != null)
					{
						effect.transform.SetParent(hexGrid.transform, true);
					}
					effect.transform.position = b.position;
				}
				else {
					effect.transform.SetParent(transform, true);
					effect.transform.localPosition = Vector3.zero;
				}
				
				
				if (l.initialFollow)
				{
					effect.follow = true;
					effect.followed = l.initialFollowed;
				}

				if (effect.visual != null)
				{
					effect.visual.transform.eulerAngles = b.transform.eulerAngles;
				}
				effect.SetBubbleState(bubbleState);
				effect.SetType(bubbleType);
				// OnDie is overwritten each time, so a reused effect drops any earlier callback.
				effect.OnDie = dieCallback;
			}
		}
		
		return effect;
	}
}
