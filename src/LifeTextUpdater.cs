using UnityEngine;
using ElmeNex.BubbleShooter.Internal;
using UnityEngine.UI;

/// <summary>
/// Shows the stored number of lives. PersistentDataSystem.SetLives refreshes every one in the scene.
/// </summary>
public class LifeTextUpdater : MonoBehaviour 
{
	public Text text;

	void Start () 
	{
		Refresh ();
	}

	public void Refresh()
	{
		var livesValue = SingletonGameObject<PersistentDataSystem>.Instance.GetLives();
		if (text != null)
		{
			text.text = livesValue.ToString();
		}
	}
}
