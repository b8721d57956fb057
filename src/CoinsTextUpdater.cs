/*
 * Shows the PersistentDataSystem singleton's coin count in a UI Text, at Start and whenever
 * Refresh is called.
 */
using UnityEngine;
using ElmeNex.BubbleShooter.Internal;
using UnityEngine.UI;

public class CoinsTextUpdater : MonoBehaviour 
{
	public Text text;

	void Start () 
	{
		Refresh ();
	}

	public void Refresh()
	{
		var psystem = SingletonGameObject<PersistentDataSystem>.Instance;
		var coinsValue = psystem.GetCoins();
		if (text != null)
		{
			text.text = coinsValue.ToString();
		}
	}
}
