/*
 * Popup layer that hides the top bar on every GameConditionsUI in the scene when opened and shows
 * it again after closing. It starts fully transparent until the game has started.
 */
using UnityEngine;
using UnityEngine.UI;
using Parse;


public class PopUpGameplayData : ElmeNex.BubbleShooter.PopUpLayer {
	public override void OnOpen (ElmeNex.BubbleShooter.PopUpGroupAsset asset)
	{
		base.OnOpen (asset);
		GameConditionsUI[] uis = FindObjectsOfType<GameConditionsUI>();
		for(int i = 0; i < uis.Length; i++) {
			uis[i].HideTopBar();
		}
	}

	public override void OnClosed (ElmeNex.BubbleShooter.PopUpGroupAsset asset)
	{
		base.OnClosed (asset);
		GameConditionsUI[] uis = FindObjectsOfType<GameConditionsUI>();
		for(int i = 0; i < uis.Length; i++) {
			uis[i].ShowTopBar();
		}
	}

    protected override void OnEnable()
    {
        base.OnEnable();
        // Only the alpha is set here. Nothing in this class changes it back.
        if (!main.bubbleShooterGameStarted)
        {
            CanvasGroup cg = this.GetComponent<CanvasGroup>();
            if (cg != null)
            {
                cg.alpha = 0;
            }
        }
    }
}
