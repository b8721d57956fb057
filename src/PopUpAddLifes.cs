/*
 * Popup layer that adds nothing to the inherited PopUpLayer.
 */
using UnityEngine;
using UnityEngine.UI;
using Parse;
using ElmeNex.BubbleShooter;


public class PopUpAddLifes : PopUpLayer {

}
