/*
 * Exit pop-up: its exit button quits the application, and Escape closes it.
 */
using UnityEngine;

public class ExitGame : PopUpLayerOKCancel
{

    public void OnClickExit()
    {
        Debug.Log("exitGame");
        Application.Quit();
    }

    // Update is called once per frame
    void Update()
    {
        // GameObject.Find sees only active objects, so Escape acts only while the exit pop-up
        // clone is shown.
        if (Input.GetKeyUp(KeyCode.Escape) && GameObject.Find("Popup_ExitGame(Clone)") != null)
        {
            Debug.Log("closepopup");
            BtnClose();
        }
    }
}
