/*
 * Pop-up manager with no added behaviour; everything is inherited from PopUpsManager.
 */
using UnityEngine;
using ElmeNex.BubbleShooter;

public class PopUpManagerAddCoins : PopUpsManager
{
    

    
}
