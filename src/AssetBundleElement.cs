/*
 * Serializable record of one bundle asset: its name, its path and an integer index.
 */
using System;
using UnityEngine;

[Serializable]
public class AssetBundleElement
{
	public string name;
	public string path;
	public int index;
	
	public AssetBundleElement(string name, string path, int index)
	{
		this.name = name;
		this.path = path;
		this.index = index;
	}

	public AssetBundleElement()
	{
		
	}
}
