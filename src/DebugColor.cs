/*
 * Writes a message to the Unity log wrapped in rich-text color tags.
 */
using UnityEngine;

public static class DebugColor
{
    public static void Log(string msg, string colstr, bool bold = true)
    {
        // Log("hi", "red") writes "<color=red><b>hi</b></color>".
        var strlog = "<color=" + colstr + ">" + (bold ? "<b>" : string.Empty) + msg + (bold ? "</b>" : string.Empty) + "</color>";
        Debug.Log(strlog);
    }
}
