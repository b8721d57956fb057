/*
 * Serializable listing of a bundle's name and its AssetBundleElement entries; only the named
 * constructor creates the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AssetBundleIndex
{
	public string name;
	public List<AssetBundleElement> assets;
	
	
	
	public AssetBundleIndex(string name)
	{
		this.name = name;
		assets = new List<AssetBundleElement>();
	}
	
	public AssetBundleIndex()
	{
		
	}
	

}
