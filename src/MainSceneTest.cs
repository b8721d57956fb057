using UnityEngine;
using ElmeNex.BubbleShooter;

/// <summary>
/// Test variant of the main scene that opens the play-level confirm popup on the assigned
/// PopUpsManager when Space is pressed.
/// </summary>
public class MainSceneTest : MainScene
{

    public PopUpsManager pm;

    protected override void Start ()
    {
        base.Start ();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            pm.ShowPopUpGroup("POPUP_PLAYLEVELFROMMAP_CONFIRM");
        }
    }

}
