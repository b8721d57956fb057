/*
 * Serializable data holders for one device's aspect-ratio setup: a min/max ratio range, a size and
 * position per camera, positions per transform, activation flags per transform, and a list of
 * asset prefabs. They hold no logic, so any matching or applying of these values happens
 * elsewhere.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using com.CYNORIX.AssetObjects;

[System.Serializable]
public class TransformActive {
	public Transform transform;
	public bool activation;
}

[System.Serializable]
public class PosByTransform {
	public Transform transform;
	public Vector3 pos;
}

[System.Serializable]
public class CameraSettings {
	public Camera camera;
	public float cameraSize;
	public Vector3 cameraPos;
}

[System.Serializable]
public class AspectRatioData {
	public string deviceName;
	public float minAspectRatio;
	public float maxAspectRatio;
	/// <summary>
	/// Unlike the three lists below, this list has no initialiser, so an instance made with new in
	/// code starts with it null.
	/// </summary>
	public List<CameraSettings> camerasSettings;
	public List<PosByTransform> positionByTransform = new List<PosByTransform>();
	public List<TransformActive> activations = new List<TransformActive>();
	public List<AssetObject> resourcesPrefabs = new List<AssetObject>();
}
