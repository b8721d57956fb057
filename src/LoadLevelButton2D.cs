/*
 * Opens a level from a map button. A click with a non-empty levelName while nothing is loading
 * stores the name as the shooter's level file and shows the play-confirm popup group instead of
 * loading directly.
 */
using UnityEngine;
using com.CYNORIX.GameManagerFramework;
using UnityEngine.UI;
using ElmeNex.BubbleShooter;
using ElmeNex.BubbleShooter.Internal;

[RequireComponent( typeof( Button ) )]
public class LoadLevelButton2D : MonoBehaviour
{
	public string levelName;
	protected Button b;

	private void OnEnable()
	{
		// Added on enable and removed on disable, so re-enabling never stacks click handlers.
		b = GetComponent<Button>();
		b.onClick.AddListener(OnClickLevelButton);
	}

	private void OnDisable()
	{
		b.onClick.RemoveListener(OnClickLevelButton);
	}

	public void OnClickLevelButton()
	{
		if (string.IsNullOrEmpty(levelName))
		{
			return;
		}


		if (!SingletonGameManager.Instance.isLoading)
		{
			ElmeNex.BubbleShooter.Internal.SingletonGameObject<BubbleShooter>.Instance.levelFileName = levelName;
			ElmeNex.BubbleShooter.Internal.SingletonGameObject<CommonFlow>.Instance.ShowPopUpGroup (CommonFlowPopUpsManager.POPUP_PLAYLEVELFROMMAP_CONFIRM);

		}
	}
}
