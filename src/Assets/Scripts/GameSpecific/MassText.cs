/*
 * Loads UI translations from JSON text assets in Resources and serves them by id. A configuration
 * asset lists languages as name and file pairs; it is "translate_config" unless another name is
 * passed. The current language name comes from PlayerPrefs and falls back to the first listed
 * name, which is then saved. That language's file supplies id and txt pairs into texts_, which
 * Text looks up. The three load steps must run in the order shown, since the name default needs
 * the config and the file lookup needs both.
 */
using System.Collections.Generic;
using UnityEngine;

public class MassText : SolvaVo.Collections.Singleton<MassText>
{
	private string firstLanguageName_;
	private string currentLanguageName_;
	/// <summary>
	/// Empty until the first load, so Awake's default call always loads once.
	/// </summary>
	private string currentLanguageResourceFile_ = string.Empty;
	private Dictionary<string, string> config_ = new Dictionary<string, string>();
	private Dictionary<string, string> texts_ = new Dictionary<string, string>();

	public MassText()
	{
		// do nothing
	}

	private void Awake()
	{
		_Initialize();
	}

	public static void Initialize(string _languageResources = null)
	{
		MassText instance = MassText.Instance;
		instance._Initialize(_languageResources);
	}

	private void _Initialize(string _languageResources = null)
	{
		if (string.IsNullOrEmpty(_languageResources))
		{
			_languageResources = "translate_config";
		}

		// Repeat calls with the same resource return early; Awake already loads the default, so a
		// later Initialize() with no argument does nothing.
		if (currentLanguageResourceFile_.Equals(_languageResources))
		{
			return;
		}

		currentLanguageResourceFile_ = _languageResources;

		_LoadLanguages(currentLanguageResourceFile_);
		_LoadCurrentLanguageName();
		_LoadCurrentLanguage();
	}

	private void OnEnable()
	{
		// do nothing
	}

	private void OnDisable()
	{
		// do nothing
	}

	public static void Initialization()
	{
		MassText instance = MassText.Instance;
		instance._DoNothing();
	}

	private void _DoNothing()
	{
		// do nothing
	}

	private void _LoadCurrentLanguageName()
	{
		currentLanguageName_ = PlayerPrefs.GetString("MassTranslate_current_language_name");

		// PlayerPrefs.GetString returns an empty string for a missing key, which selects the first
		// configured language.
		if (string.IsNullOrEmpty(currentLanguageName_))
		{
			_SaveCurrentLanguageName(firstLanguageName_);
		}
	}

	private void _SaveCurrentLanguageName(string _name)
	{
		// With no saved name and no configured language the current name stays empty, and
		// _LoadCurrentLanguage then finds no file.
		if(string.IsNullOrEmpty(_name))
		{
			return;
		}

		currentLanguageName_ = _name;
		PlayerPrefs.SetString("MassTranslate_current_language_name", currentLanguageName_);
	}

	private void _LoadLanguages(string _languageResources)
	{
		TextAsset resource = Resources.Load(_languageResources, typeof(TextAsset)) as TextAsset;
		if (resource != null)
		{
			string textConfigurationFile = resource.text;
			if (!string.IsNullOrEmpty(textConfigurationFile))
			{
				Dictionary<string, object> dictionary = JalvaBex.MiniJSON.Json.Deserialize(textConfigurationFile) as Dictionary<string, object>;
				bool success = _ParseTranslateConfig(dictionary);

				if (!success)
				{
					QuaneRen.Log("_LoadLanguages parse erro");
				}
			}
		}
	}

	private bool _ParseTranslateConfig(Dictionary<string, object> _dictionary)
	{
		System.Object objectValue = QuaneRen.GetObjectFromDictionary(_dictionary, "languages");
		if (objectValue != null)
		{
			// The config is cleared only once "languages" is found; on failure the earlier entries
			// stay.
			firstLanguageName_ = null;
			config_.Clear();

			List<object> languageList = objectValue as List<object>;
			foreach (object item in languageList)
			{
				Dictionary<string, object> languageDictionary = item as Dictionary<string, object>;

				string name = QuaneRen.GetStringValueFromDictionary(languageDictionary, "name");
				string file = QuaneRen.GetStringValueFromDictionary(languageDictionary, "file");

				// The first entry with a non-empty name becomes the default language.
				if (string.IsNullOrEmpty(firstLanguageName_))
				{
					firstLanguageName_ = name;
				}

				// A repeated name keeps the file of its last entry.
				config_[name] = file;
			}
		}
		else
		{
			return false;
		}

		return true;
	}

	private void _LoadCurrentLanguage()
	{
		// Returns null when the current name is not in config_; the method then logs and keeps the
		// texts already loaded.
		string languageFileName = QuaneRen.GetStringValueFromStringDictionary(config_, currentLanguageName_);

		if(string.IsNullOrEmpty(languageFileName))
		{
			QuaneRen.Log("_LoadCurrentLanguage file name is null");
			return;
		}

		TextAsset resource = Resources.Load(languageFileName, typeof(TextAsset)) as TextAsset;
		if (resource != null)
		{
			string textConfigurationFile = resource.text;
			if (!string.IsNullOrEmpty(textConfigurationFile))
			{
				Dictionary<string, object> dictionary = JalvaBex.MiniJSON.Json.Deserialize(textConfigurationFile) as Dictionary<string, object>;
				bool success = _ParseTranslationFile(dictionary);

				if (!success)
				{
					QuaneRen.Log("_LoadCurrentLanguage parse erro");
				}
			}
		}
	}

	private bool _ParseTranslationFile(Dictionary<string, object> _dictionary)
	{
		System.Object objectValue = QuaneRen.GetObjectFromDictionary(_dictionary, "texts");
		if (objectValue != null)
		{
			// Texts from the previous language remain if the new file has no "texts" list;
			// repeated ids keep the last txt.
			texts_.Clear();

			List<object> textList = objectValue as List<object>;
			foreach (object item in textList)
			{
				Dictionary<string, object> textDictionary = item as Dictionary<string, object>;

				string id = QuaneRen.GetStringValueFromDictionary(textDictionary, "id");
				string txt = QuaneRen.GetStringValueFromDictionary(textDictionary, "txt");

				texts_[id] = txt;
			}
		}
		else
		{
			return false;
		}

		return true;
	}

	public static string Text(string _id)
	{
		return MassText.Instance._Text(_id);
	}

	private string _Text(string _id)
	{
		// Returns null for an unknown id; an id whose txt is present but null yields an empty
		// string.
		return QuaneRen.GetStringValueFromStringDictionary(texts_, _id);
	}
}
