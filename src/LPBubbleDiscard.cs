/*
 * Binds a Bubble's lifecycle events to effect spawning. Enabling subscribes every handler and
 * disabling removes each one, so a re-enabled bubble never holds duplicate subscriptions. Each
 * handler forwards to InstantiateEffects with its matching LPEffectEvent. It also passes the
 * bubble's id, state, type, transform, die callback and grid, so the spawned effects inherit that
 * bubble's look and placement.
 */
using ElmeNex.BubbleShooter;
using UnityEngine;

public class LPBubbleDiscard : LPEffectSpawnBase
{
	public Bubble bubble;

	protected override void OnEnable()
	{
		base.OnEnable();

		// Falls back to the Bubble on the same GameObject when none is assigned; one must exist
		// for the subscriptions below.
		if (bubble == null)
		{
			bubble = GetComponent<Bubble>();
		}

		bubble.OnSpawn += OnSpawn;
		bubble.OnMatched += OnMatched;
		bubble.OnOrphaned += OnOrphaned;
		bubble.OnImpactOtherBubble += OnImpact;
		bubble.OnImpactedByBubble.AddListener(OnImpacted);
		bubble.OnHitReceived += OnHitReceived;
		bubble.OnIndirectImpactReceived.AddListener(OnIndirectImpactReceived);		
		bubble.OnReplace += OnReplace;
	}

	protected override void OnDisable()
	{
		bubble.OnSpawn -= OnSpawn;
		bubble.OnMatched -= OnMatched;
		bubble.OnOrphaned -= OnOrphaned;
		bubble.OnImpactOtherBubble -= OnImpact;
		bubble.OnImpactedByBubble.RemoveListener(OnImpacted);
		bubble.OnHitReceived -= OnHitReceived;
		bubble.OnReplace -= OnReplace;
		bubble.OnIndirectImpactReceived.RemoveListener(OnIndirectImpactReceived);		

		
		base.OnDisable();
	}
	
	/// <summary>
	/// Handlers are virtual so subclasses can add work after the effects are spawned. The bubble's
	/// OnDie becomes each effect's die callback.
	/// </summary>
	protected virtual void OnSpawn(Bubble b)
	{
		InstantiateEffects(LPEffectEvent.SPAWN, b.bubbleId, b.bubbleState, b.bData.bubbleType, b.transform, b.OnDie, b.hexGrid) ;
	}
	
	protected virtual void OnMatched (Bubble b)
	{
		InstantiateEffects(LPEffectEvent.MATCHED, b.bubbleId, b.bubbleState, b.bData.bubbleType, b.transform, b.OnDie, b.hexGrid);
		
	}
	protected virtual void OnOrphaned (Bubble b)
	{
		InstantiateEffects (LPEffectEvent.ORPHAN, b.bubbleId, b.bubbleState, b.bData.bubbleType, b.transform, b.OnDie, b.hexGrid);
	}
	protected virtual void OnImpacted (Bubble b)
	{
		InstantiateEffects(LPEffectEvent.IMPACTED, b.bubbleId, b.bubbleState, b.bData.bubbleType, b.transform, b.OnDie, b.hexGrid);
		
	}
	protected virtual void OnImpact (Bubble b)
	{
		InstantiateEffects (LPEffectEvent.IMPACT, b.bubbleId, b.bubbleState, b.bData.bubbleType, b.transform, b.OnDie, b.hexGrid);
	}
	protected virtual void OnHitReceived (Bubble b)
	{
		InstantiateEffects (LPEffectEvent.HIT, b.bubbleId, b.bubbleState, b.bData.bubbleType, b.transform, b.OnDie, b.hexGrid);
	}
	protected virtual void OnReplace (Bubble b)
	{
		InstantiateEffects (LPEffectEvent.REPLACE, b.bubbleId, b.bubbleState, b.bData.bubbleType, b.transform, b.OnDie, b.hexGrid);
	}
	
	protected virtual void OnIndirectImpactReceived (Bubble b)
	{
		InstantiateEffects(LPEffectEvent.INDIRECT_IMPACT, b.bubbleId, b.bubbleState, b.bData.bubbleType, b.transform, b.OnDie, b.hexGrid);
		
	}
}
