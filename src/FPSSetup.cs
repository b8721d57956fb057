/*
 * Provides frame-rate tooling: a display of the current and the lowest recent frame rate, general
 * extension helpers, and a component that applies a target frame rate and vSync count at startup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.Rendering;

public class DisplayFPS : MonoBehaviour
{
	public TextMesh label;
	public TextMesh lowerFps;
	/// <summary>
	/// This is a rolling window of the last 100 per-frame rates; the oldest entry is dropped once a
	/// 101st is added.
	/// </summary>
	protected List<int> lower = new List<int>();
	void Update()
	{
		// The instant rate comes from one frame's duration and is truncated, so a 0.02 s frame
		// gives 50.
		int fpsReal = (int)(1d / Time.deltaTime);
		label.text = fpsReal.ToString();
		
		lower.Add(fpsReal);
		
		if (lower.Count > 100)
			lower.RemoveAt (0);
		
		float lowestFps = float.MaxValue;
		for (int i = 0; i < lower.Count; i++) {
			if(lower[i] < lowestFps)
				lowestFps = lower[i];
		}
		lowerFps.text = ((int)lowestFps).ToString();

	}
}
public static class ExtensionMethods
{
	public static void ResetTransformation(this Transform trans)
	{
		trans.position = Vector3.zero;
		trans.localRotation = Quaternion.identity;
		trans.localScale = new Vector3(1, 1, 1);
	}
	
	/// <summary>
	/// This walks up from source's own parent, so it is true for any ancestor and false when source
	/// itself is parent.
	/// </summary>
	public static bool isParent(this Transform source, Transform parent)
	{
		Transform theParent = source.parent;
		while (theParent != null)
		{
			if (theParent == parent)
				return true;
			theParent = theParent.parent;
		}
		return false;
	}

	public static void SetLayerRecursively( this GameObject go, int layerNumber )
	{
		if( go == null )
			return;
		
		foreach (Transform trans in go.GetComponentsInChildren<Transform>(true))
		{
			trans.gameObject.layer = layerNumber;
		}
	}

	public static bool Contains(this string[] o, string s)
	{
		int count = o.Length;
		for (int i = 0; i < count; ++i )
		{
			if(o[i] == s)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Each position i swaps with a random index from i to Count − 1, because Next's upper bound is
	/// exclusive.
	/// </summary>
	public static void Shuffle<T>(this IList<T> list, System.Random rnd)
	{
		for(var i=0; i < list.Count; i++)
			list.Swap(i, rnd.Next(i, list.Count));
	}

	public static bool IsEven(this int value)
	{
		return value % 2 == 0;
	}

	public static T GetRandom<T>(this IList<T> list)
	{
		return GetRandom(list, null);
	}
	
	public static T GetRandom<T>(this IList<T> list, System.Random rnd)
	{
		if (rnd == null) rnd = new System.Random();
		return list[rnd.Next(0, list.Count)];
	}

	public static bool SupportsStencilBuffer(this object o)
	{
		string version = SystemInfo.graphicsDeviceVersion;
		bool ret = true;
		UnityEngine.Debug.Log("supportsstencilbuffer: " + version);
		if (version.Contains("OpenGL ES"))
		{
			// This reads single characters at fixed offsets as the major and minor version, so
			// "OpenGL ES 3.0" gives 3 and 0.
			int apiVersion = Int32.Parse(version.Substring(10, 1));
			int minorVersion = Int32.Parse(version.Substring(12, 1));

			ret = (apiVersion > 2) || ((apiVersion == 2) && (minorVersion > 0));
		}
		return ret;
	}

	public static float Truncate(this float value, int digits)
	{
		// This cuts toward zero instead of rounding: 3.14159 with 2 digits becomes 314.159, which
		// is truncated to 314 and gives 3.14.
		double mult = Math.Pow(10.0, digits);
		double result = Math.Truncate(mult * value) / mult;
		return (float)result;
	}
}

public class FPSSetup : MonoBehaviour {

	public Stopwatch watch;
	public long lastWatchTime;

	public int fps = 30;

	[Range(0,2)]
	public int vSyncCount = 2;

	public float currentTimeScale = 1;
	public int maxMillisecs = 12;
	public int minMillisecs = 5;

	void Awake()
	{
		if (fps >= 0)
			Application.targetFrameRate = fps;

		QualitySettings.vSyncCount = vSyncCount;

		watch = new Stopwatch();
		watch.Start();
		lastWatchTime = watch.ElapsedMilliseconds;
	}

	void Update () {
	
	}
}
