/*
 * Logs a message as an error and then asks the application to quit.
 */
using System;
using UnityEngine;

public static class Utils
{
    public static void ErrorQuit(String message)
    {
        Debug.LogError(message);
        // Application.Quit has no effect in the Unity Editor, and execution continues after this
        // call returns.
        Application.Quit();
    }
}
