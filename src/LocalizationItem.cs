/*
 * Binds a UI Text to a text key and fills placeholders in the cached localized text before showing
 * it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using com.CYNORIX.EditorTools;

[Serializable]
public class LocalizationItem
{
	[RedNull]
	public Text uiComponent;
	[RedNull]
	public string textKey;

	[NonSerialized]
	public string cachedBaseTextLocalized = string.Empty;
	public List<string> stringsToReplace = new List<string>();

	public void Localizate(string[] cachedVarsValues)
	{
		var stringToReplace = cachedBaseTextLocalized.Clone() as string;

		for(var i = 0; i < stringsToReplace.Count; i++)
		{
			// Placeholder i takes cachedVarsValues[i], so the array needs at least as many entries
			// as stringsToReplace; every occurrence of each placeholder is replaced.
			stringToReplace = stringToReplace.Replace(stringsToReplace[i], cachedVarsValues[i]);
		}
		uiComponent.text = stringToReplace;
	}
}
