/*
 * Adds nothing to PopUpLayer and is the base of the OK/cancel pop-ups shown here.
 */
using UnityEngine;
using UnityEngine.UI;
using ElmeNex;
using ElmeNex.BubbleShooter;


public class PopUpLayerOKCancel : PopUpLayer
{




}
