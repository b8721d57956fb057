/*
 * Loads the scene named in nextSceneName through the game manager when ClickedNext is called.
 */
using UnityEngine;
using com.CYNORIX.GameManagerFramework;

public class nextScene : MonoBehaviour {

    [SceneNameAttribute]public string nextSceneName;

	public void ClickedNext()
    {
        SingletonGameManager.Instance.LoadLevel(this.nextSceneName);
    }

}
