using System.Collections.Generic;
using UnityEngine;
using ElmeNex.BubbleShooter.Internal;
using LitJson;

/// <summary>
/// String table for the device language. Texts live in Resources/Localization/&lt;AppLanguages name&gt;
/// as one JSON object of key: text; a language without its own file uses English.
/// </summary>
public class LocalizationManager : SingletonGameObject<LocalizationManager>
{
	public AppLanguages language = AppLanguages.English;

	protected Dictionary<string, string> texts = new Dictionary<string, string>();

	public override void Initialize()
	{
		base.Initialize();
		language = LanguageFor(Application.systemLanguage);
		var file = Resources.Load<TextAsset>("Localization/" + language);
		if (file == null)
		{
			file = Resources.Load<TextAsset>("Localization/" + AppLanguages.English);
		}
		if (file != null)
		{
			texts = JsonMapper.ToObject<Dictionary<string, string>>(file.text);
		}
	}

	/// <summary>
	/// A key with no text comes back as the key itself, so a missing text shows up on screen.
	/// </summary>
	public string GetLocalizedString(string key)
	{
		string text;
		return texts.TryGetValue(key, out text) ? text : key;
	}

	protected static AppLanguages LanguageFor(SystemLanguage lang)
	{
		switch (lang) {
		case SystemLanguage.French:				return AppLanguages.French;
		case SystemLanguage.Portuguese:			return AppLanguages.Brazilian;
		case SystemLanguage.Spanish:			return AppLanguages.Spanish;
		case SystemLanguage.Chinese:
		case SystemLanguage.ChineseSimplified:
		case SystemLanguage.ChineseTraditional:	return AppLanguages.Chinese;
		case SystemLanguage.Japanese:			return AppLanguages.Japanese;
		case SystemLanguage.German:				return AppLanguages.German;
		case SystemLanguage.Italian:			return AppLanguages.Italian;
		default:								return AppLanguages.English;
		}
	}
}
