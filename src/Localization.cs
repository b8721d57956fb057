using System.Collections.Generic;
using UnityEngine;
using ElmeNex.BubbleShooter.Internal;

/// <summary>
/// Puts the localized text of each item's textKey on its Text. Pop-ups change textKey while they
/// open, so an item is written again whenever the text for its key differs from the one shown.
/// </summary>
public class Localization : MonoBehaviour
{
	public List<LocalizationItem> items = new List<LocalizationItem>();

	void LateUpdate()
	{
		foreach (var item in items)
		{
			string text = SingletonGameObject<LocalizationManager>.Instance.GetLocalizedString(item.textKey);
			if (text != item.cachedBaseTextLocalized)
			{
				item.cachedBaseTextLocalized = text;
				item.uiComponent.text = text;
			}
		}
	}
}
