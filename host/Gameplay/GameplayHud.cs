// The gameplay screen's HUD and effects as the editor holds them: the combo words and the hint in the UIGamePlay prefab, the
// effects on the bubble and bullet prefabs (a pop when a bubble matches, a falling bubble that bursts at the bottom when it
// drops, a star that flies to the free-stars target, a trail behind the shot), and what `look` shows of them.
using System.Collections.Generic;
using System.Linq;
using ElmeNex.BubbleShooter;
using UnityEngine;
using UnityEngine.StandIn;
using P = PopUpsContent;

public static class GameplayHud
{
	// Under the UIGamePlay canvas: the words a turn earns (TurnsDataHandler) and the hint (VisualHelpHandler).
	public static void Add(Transform canvas)
	{
		TurnsDataHandler words = P.Ui("ComboWords", canvas).gameObject.AddComponent<TurnsDataHandler>();
		Word(words, "Good", 0, w => { w.checkMatched = true; w.matched = 3; });
		Word(words, "Great", 1, w => { w.checkMatched = true; w.matched = 6; });
		Word(words, "Amazing", 2, w => { w.checkOrphaned = true; w.orphaned = 5; });
		Word(words, "Combo", 3, w => { w.checkComboCount = true; w.matchComboCount = 3; });
		MultiComboWorldHandler multi = WordPrefab<MultiComboWorldHandler>("Multiplier");
		multi.numberText = Content.Child<TypogenicText>(multi.transform, "Number");
		words.multiPrefab = multi.gameObject;

		VisualHelpHandler help = P.Ui("Help", canvas).gameObject.AddComponent<VisualHelpHandler>();
		help.clue = P.Ui("Hint", help.transform).gameObject;
		help.clue.SetActive(false);
	}

	static void Word(TurnsDataHandler words, string name, int priority, System.Action<ComboWordByPerformance> rule)
	{
		var w = new ComboWordByPerformance { description = name, priority = priority, prefab = WordPrefab<ComboWorldHandler>(name).gameObject };
		rule(w);
		words.comboWordData.Add(w);
	}

	// A word comes in, goes out and removes itself.
	static T WordPrefab<T>(string name) where T : ComboWorldHandler
	{
		GameObject go = Engine.Prefab(name);
		go.AddComponent<RectTransform>();
		T h = go.AddComponent<T>();
		h.anim = go.AddComponent<Animation>();
		h.inClip = new AnimationClip { name = "WordIn", length = 1f };
		h.outClip = new AnimationClip { name = "WordOut", length = 0.5f };
		h.anim.AddClip(h.inClip, h.inClip.name);
		h.anim.AddClip(h.outClip, h.outClip.name);
		return h;
	}

	// The effects each bubble and bullet prefab spawns from the effects pool; the shooter's trail, which turns with its body.
	public static void Effects(BubbleShooterData data)
	{
		LPShooterTrail trail = data.NewShooterPrefab.gameObject.AddComponent<LPShooterTrail>();
		trail.shooter = data.NewShooterPrefab;
		trail.trail = Content.Child<AnimationInOut>(data.NewShooterPrefab.transform, "Trail");
		trail.trail.animation = trail.trail.gameObject.AddComponent<Animation>();
		// A freed objective cell sends a star to the screen's star target too: the clear-top goal counts it there.
		foreach (HexGrid grid in data.hexGridPrefabs) grid.GetComponent<SpecialPivotsHandler>().OnPivotFreePrefab = FreeStar("Pivot").gameObject;
		foreach (BubbleData bd in data.data)
		{
			// A popped page sends a page to the star target (the pages goal counts it there) and bursts in its colour; a
			// freed star (it dies matched, BubbleStar) sends its star there too.
			bool page = bd.bubblePrefab is BubblePaged;
			LPBubbleDiscard fx = page ? bd.bubblePrefab.gameObject.AddComponent<LPBubbleDiscardPage>() : bd.bubblePrefab.gameObject.AddComponent<LPBubbleDiscard>();
			fx.bubble = bd.bubblePrefab;
			BubbleExplosionFX pop = page ? PagePop() : Explosion("Pop_" + bd.descriptiveName);
			if (page || bd.bubbleType == BubbleType.TARGET) fx.fxData.Add(new LPEffectData { onEvent = LPEffectEvent.MATCHED, position = LPEffectPosition.TOPARENT, prefab = FreeStar(bd.descriptiveName) });
			fx.fxData.Add(new LPEffectData { onEvent = LPEffectEvent.MATCHED, position = LPEffectPosition.TOPARENT, prefab = pop });
			fx.fxData.Add(new LPEffectData { onEvent = LPEffectEvent.ORPHAN, position = LPEffectPosition.TOPARENT,
				prefab = bd.bubbleType == BubbleType.TARGET ? FreeStar(bd.descriptiveName) : Falling(bd, pop) });
			if (bd.bubbleBulletPrefab == null) continue;
			LPBulletEffect shot = bd.bubbleBulletPrefab.GetComponent<LPBulletEffect>() ?? bd.bubbleBulletPrefab.gameObject.AddComponent<LPBulletEffect>();
			shot.fxData.Add(new LPEffectData { onEvent = LPEffectEvent.SHOOTED, position = LPEffectPosition.HEXGRID, prefab = Trail("Trail_" + bd.descriptiveName),
				initialFollow = true, initialFollowed = bd.bubbleBulletPrefab.transform });
		}
	}

	// Plays its state once; its death (at a tenth of it) shows the bubble's "+points".
	static BubbleExplosionFX Explosion(string name)
	{
		GameObject go = Engine.Prefab(name);
		go.AddComponent<Animator>();
		BubbleExplosionFX e = go.AddComponent<BubbleExplosionFX>();
		e.state = "Explosion";
		return e;
	}

	static BubbleExplosionFX PagePop()
	{
		GameObject go = Engine.Prefab("Pop_Pages");
		go.AddComponent<Animator>();
		BubbleExplosionFXPageBubble e = go.AddComponent<BubbleExplosionFXPageBubble>();
		e.state = "Explosion";
		e.sprite = go.AddComponent<SpriteRenderer>();
		return e;
	}

	// A dropped bubble: it falls, and below the screen's limit it bursts (the pop) and goes back to the pool.
	static OnOrphanDeadBehaviour Falling(BubbleData bd, BubbleExplosionFX pop)
	{
		GameObject go = Engine.Prefab("Falling_" + bd.descriptiveName);
		go.AddComponent<CircleCollider2D>().radius = 0.45f;
		go.AddComponent<Rigidbody2D>();
		OnOrphanDeadBehaviour fall = go.AddComponent<OnOrphanDeadBehaviour>();
		fall.visual = Content.Child<SpriteRenderer>(go.transform, "visual").transform;
		fall.bubbleId = bd.id;
		P.Set(fall, "bubbleExplosionPrefab", pop);
		go.AddComponent<OutroBubbleEffectTransmitter>();
		return fall;
	}

	// A freed star flies to the free-stars target of the screen, where a star plays and the goal counts it.
	static LPBubbleFX FreeStar(string name)
	{
		GameObject go = Engine.Prefab("FreeStar_" + name);
		ParabolToPosition flight = go.AddComponent<ParabolToPosition>();
		flight.maxVelocity = 0.5f;
		flight.accelerationCurve = AnimationCurve.Linear(0f, 0.2f, 1f, 1f);
		LPBubbleFX star = go.AddComponent<LPBubbleFX>();
		GameObject arrived = Engine.Prefab("StarArrived");
		arrived.AddComponent<RectTransform>();
		arrived.AddComponent<AnimationToTarget>().myAnimator = arrived.AddComponent<Animator>();
		star.spawnOnReachTarget = arrived;
		return star;
	}

	// The shot's trail: its particles run out when the shot ends.
	static LPParticleFX Trail(string name)
	{
		GameObject go = Engine.Prefab(name);
		LPParticleFX trail = go.AddComponent<LPParticleFX>();
		P.Set(trail, "particleSystem", go.AddComponent<ParticleSystem>());
		trail.destroy = LPEffectEvent.IMPACT;
		return trail;
	}

	/// <summary>The HUD as `look` shows it: score bar and stars, goals, shots, words, "+points", hint, mascot, pop-in, party.</summary>
	public static void Look(List<string> lines, Camera cam)
	{
		ScoreBarMgr bar = Object.FindObjectOfType<ScoreBarMgr>();
		if (bar != null)
		{
			var lit = bar.Stars.Where(s => s.isActiveAndEnabled && s.IsPlaying("Stars_Progress")).Select(s => s.name).ToList();
			lines.Add("score bar " + Mathf.RoundToInt(bar.anim.GetCurrentAnimatorStateInfo(0).normalizedTime * 100) + "% stars lit " + (lit.Count > 0 ? string.Join(",", lit) : "none"));
		}
		foreach (GameConditionsVisualProgress g in Object.FindObjectsOfType<GameConditionsVisualProgress>())
			lines.Add("goal " + g.type + " " + g.text.text + Red(g.text.color));
		VisualBulletsCounter counter = Object.FindObjectOfType<VisualBulletsCounter>();
		TextMesh shots = counter != null ? counter.GetComponentInChildren<TextMesh>() : null;
		if (shots != null) lines.Add("shots counter " + shots.text + Red(shots.color));
		else if (counter != null) lines.Add("shots counter infinite");
		foreach (ComboWorldHandler w in Object.FindObjectsOfType<ComboWorldHandler>())
			lines.Add("combo word " + w.name.Replace("(Clone)", "") + (w is MultiComboWorldHandler ? " " + ((MultiComboWorldHandler)w).numberText.Text : ""));
		foreach (PointsMgr p in Object.FindObjectsOfType<PointsMgr>())
		{
			Vector3 at = cam.WorldToScreenPoint(p.transform.position);
			lines.Add("+points " + p.GetComponentInChildren<TypogenicText>().Text + " at " + (int)at.x + " " + (int)at.y);
		}
		VisualHelpHandler help = Object.FindObjectOfType<VisualHelpHandler>();
		if (help != null && help.clue.activeInHierarchy) lines.Add("hint shown");
		CharacterAnimationHandler mascot = Object.FindObjectOfType<CharacterAnimationHandler>();
		if (mascot != null) lines.Add("mascot " + (mascot.StateMachine?.currentState?.id.ToString() ?? "coming in"));
		int popping = Object.FindObjectsOfType<BubbleIntroEffect>().Length, falling = Object.FindObjectsOfType<OnOrphanDeadBehaviour>().Length;
		if (popping > 0) lines.Add("bubbles popping in " + popping);
		if (falling > 0) lines.Add("bubbles falling " + falling);
		int party = Object.FindObjectsOfType<WinPartyObjectHandler>().Length;
		if (party > 0) lines.Add("win party (" + party + " fireworks)");
	}

	static string Red(Color c) { return c.r > 0.5f && c.g < 0.5f ? " red" : ""; }
}
