/*
 * Displays one level goal's progress as "value/target" text, or as remaining seconds for a time
 * goal. refreshProgress takes a value from the overridable getNewValueProgress and clamps it
 * between 0 and target. Star, rose and page goals count up by one on each refresh and play a
 * bounce animation. Clear-top reads the empty pivot count and bounces when it grows. A time goal
 * switches to hurry-up once when fewer than TimeToHurryUp seconds remain, raising OnHurryUp only
 * while main.playing is true. Update then fades the text toward the target colour.
 */
using UnityEngine;
using ElmeNex.BubbleShooter.Internal;
using ElmeNex.BubbleShooter;
using System;
using UnityEngine.UI;
using com.CYNORIX.GameManagerFramework;

public class GameConditionsVisualProgress : BubbleShooterMonoBehaviour {
	
	public Text text;
	public GameConditionType type;
	public int target;

	public enum STATE
	{
		HURRY_UP,
		NORMAL
	}

	public System.Action OnHurryUp;
	public Animation targetBoingAnimation;
	
	private STATE state = STATE.NORMAL;
	

	public float time;
	/// <summary>
	/// This starts at -1, so counting goals compute -1 + 1 = 0 on their first refresh, then 1, 2
	/// and so on.
	/// </summary>
	protected int currentProgressValue = -1;
	public float TimeToHurryUp = 10;
	public Color NormalColor = Color.white;
	public Color HurryUpColor = Color.red;
	protected Color TargetColor = Color.white;
	public float InterpolationSpeed = 10;
	public float InTime = 1;

	protected int lastClearTheTopProgress = -1;

	public virtual void refreshProgress()
	{
		int val = getNewValueProgress();
		if (val < 0) {
			currentProgressValue = 0;
		} else {
			// Negative values show as 0 and values above target are capped: a value of 120 with
			// target 100 shows 100.
			currentProgressValue = val< target?val: target;
		}

		if(type == GameConditionType.TIME)
		{


			// The raw remaining time is compared, not the clamped one. With target 60 and
			// levelTime 52, val is 8, which is below 10, so hurry-up starts.
			if(val < TimeToHurryUp)
			{
				if(state == STATE.NORMAL)
				{
					// Resetting time restarts the colour fade whenever the state changes.
					time = 0;
					TargetColor = HurryUpColor;
					state = STATE.HURRY_UP;
					if(OnHurryUp != null && main.playing)
					{
						OnHurryUp();
					}
				}

			}else
			{
				if(state == STATE.HURRY_UP)
				{
					time = 0;
					TargetColor = NormalColor;
					state = STATE.NORMAL;
				}
			}

			text.text = currentProgressValue.ToString();
			time += Time.deltaTime;
			time = Mathf.Clamp(time, 0, InTime);
		}else
		{

			text.text = (currentProgressValue)+"/"+target;
		}
	}

	public void ForceProgressValue(string v)
	{
		state = STATE.NORMAL;
		text.text = v;
	}

	virtual protected int getNewValueProgress()
	{
		int newProgress = -1;
		switch (type) {
		case GameConditionType.SCORE:
			newProgress = BubbleShooter.Instance.gameConditionsManager.score;
			break;
		case GameConditionType.CLEAR_TOP:
			newProgress = BubbleShooter.Instance.gameConditionsManager.getEmptyObjectivePivots();
			// The first reading only seeds lastClearTheTopProgress; later readings bounce when the
			// empty pivot count rises.
			if(lastClearTheTopProgress == -1)
			{
				lastClearTheTopProgress = newProgress;
			}else
			{
				if(lastClearTheTopProgress < newProgress)
				{
					targetBoingAnimation.PlayUnscaled(targetBoingAnimation.clip);
				}
				lastClearTheTopProgress = newProgress;
			}
			break;
		case GameConditionType.FREE_STAR:
			newProgress = currentProgressValue +1;
			targetBoingAnimation.PlayUnscaled (targetBoingAnimation.clip);
			break;

		case GameConditionType.PAGES:
			newProgress = currentProgressValue +1;
			targetBoingAnimation.PlayUnscaled (targetBoingAnimation.clip);

			break;

		case GameConditionType.FREE_ROSE:
			newProgress = currentProgressValue +1;
			targetBoingAnimation.PlayUnscaled (targetBoingAnimation.clip);
			break;


		case GameConditionType.SNOW_GLOBES:
			break;

		case GameConditionType.TIME:
			// Remaining seconds equal the target minus the elapsed level time.
			newProgress = target- BubbleShooter.Instance.levelTime;
			break;
		}
		return newProgress;
	}

	void Update()
	{
		if(type == GameConditionType.TIME)
		{
			// The fade fraction time/InTime reaches 1 after InTime seconds, at which point the
			// colour settles on TargetColor.
			text.color = Color.Lerp(text.color, TargetColor, time/InTime);
			time += Time.deltaTime;
			time = Mathf.Clamp(time, 0, InTime);
		}
	}
}
