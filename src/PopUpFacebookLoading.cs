/*
 * Pop-up layer type that adds no behavior beyond what PopUpLayer provides.
 */
using UnityEngine;
using UnityEngine.UI;
using ElmeNex;
using ElmeNex.BubbleShooter;

public class PopUpFacebookLoading : PopUpLayer
{
}
