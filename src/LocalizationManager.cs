/*
 * The texts of the game by key. English is loaded on first use from Resources/English.txt, a plain
 * text file of KEY=Text lines. A key the language lacks is given back as it is.
 */
using UnityEngine;
using System.Collections.Generic;

public class LocalizationManager
{
	public delegate void LanguageChangedHandler();
	public event LanguageChangedHandler onLanguageChanged;

	private const string DEFAULT_LANGUAGE = "English";

	private Dictionary<string, string> texts;

	//SINGLETON
	private static LocalizationManager instance;
	public static LocalizationManager getInstance()
	{
		if (instance == null)
		{
			instance = new LocalizationManager();
			instance.LoadLanguage(DEFAULT_LANGUAGE);
		}
		return instance;
	}

	private void LoadLanguage(string _language)
	{
		texts = new Dictionary<string, string>();
		TextAsset file = Resources.Load(_language) as TextAsset;
		foreach (string line in file.text.Split('\n'))
		{
			int separator = line.IndexOf('=');
			if (separator > 0)
			{
				texts[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
			}
		}
		if (onLanguageChanged != null)
		{
			onLanguageChanged();
		}
	}

	public bool hasLanguageLoaded()
	{
		return texts != null;
	}

	public string GetText(string _key)
	{
		string text;
		return texts.TryGetValue(_key, out text) ? text : _key;
	}

	// The text with each tag (e.g. "[SCORE]") replaced by its value
	public string GetText(string _key, string[] _tags, string[] _values)
	{
		string text = GetText(_key);
		for (int i = 0; i < _tags.Length; i++)
		{
			text = text.Replace(_tags[i], _values[i]);
		}
		return text;
	}
}
