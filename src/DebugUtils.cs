/*
 * Editor-only assertions: the Conditional attribute drops calls in builds without UNITY_EDITOR,
 * and a false condition throws an Exception, optionally with a message.
 */
using System;
using UnityEngine;
using System.Diagnostics;

public class DebugUtils
{
    [Conditional("UNITY_EDITOR")]
    public static void Assert(bool condition)
    {
        if (!condition)
        {
            throw new Exception();
        }
    }

    [Conditional("UNITY_EDITOR")]
    public static void Assert(bool condition, string msg)
    {
        if (!condition)
        {
            throw new Exception(msg);
        }
    }
}
