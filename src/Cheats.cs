/*
 * On start, overwrites the stored lives and currency amount with the inspector values through the
 * persistent data singleton.
 */
using UnityEngine;
using ElmeNex.BubbleShooter.Internal;

public class Cheats : MonoBehaviour {
	
	public int initialLives = 5;
	public int initialCurrencies = 10000;
	
	void Start () {
		PersistentDataSystem pd = SingletonGameObject<PersistentDataSystem>.Instance;
		pd.SetLives(initialLives);
		pd.SetCurrencyAmount(initialCurrencies);
	}
	
	void Update () {
	
	}
}
