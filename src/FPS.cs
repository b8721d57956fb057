/*
 * Shows a smoothed frame-rate estimate as a label near the top-left corner, red below 10 fps and
 * green otherwise.
 */
using UnityEngine;

public class FPS : MonoBehaviour
{
    private float deltaTime = 0.0f;
    private float fps = 0.0f;

    [SerializeField]
    protected int sizeText = 100;

    void Update()
    {
        // Halves the sum of the old value and the new frame time, so each older frame's weight
        // halves every frame; for example, 0.02 then 0.04 gives 0.03, about 33 fps.
        deltaTime += Time.deltaTime;
        deltaTime /= 2.0f;
        fps = 1.0f / deltaTime;
    }

    void OnGUI()
    {
        GUIContent myContent = new GUIContent();
        myContent.text = fps.ToString("00");
        GUIStyle style = new GUIStyle();
        style.fontSize = sizeText;
        if (fps < 10.0f)
        {
            style.normal.textColor = Color.red;
        }
        else
        {
            style.normal.textColor = Color.green;
        }
        GUI.Label(new Rect(20.0f, 10.0f, sizeText, sizeText), myContent, style);
    }
}
