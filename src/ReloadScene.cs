/*
 * Once loaded, runs the base load handling, then immediately loads the "Gameplay_dyn" level.
 */
using UnityEngine;
using com.CYNORIX.GameManagerFramework;

public class ReloadScene : BaseScene {
    protected override void OnLevelWasLoaded(int level)
    {
		base.OnLevelWasLoaded (level);
		SingletonGameManager.Instance.LoadLevel ("Gameplay_dyn");
    }



}
