/*
 * Localized TextMesh label with one LanguageSetting per language, indexed by
 * Configuration.Instance.currentLanguage. Each entry's text is fetched once by GetLanguageValue
 * for _stringID and cached behind its initialized flag. The ID itself is used when the lookup
 * returns empty or "-". The label subscribes to OnLanguageChanged in Awake and unsubscribes in
 * OnDestroy. Each update applies the entry's font, material and size before the text.
 */
using UnityEngine;

/// <summary>
/// Per-language display data. The private text is not serialized, while initialized is, which is
/// why Awake clears the flags.
/// </summary>
[System.Serializable]
public class LanguageSetting
{
	public string languageID;
	private string _text;
	public float characterSize;
	public int fontSize = 1;
	public float lineSpacing = 1;
	public Font font;
	public Material fontMaterial;
	public bool initialized;

	public string text
	{
		get
		{
			return _text;
		}
		set
		{
			_text = value;
		}
	}
}

public class MultilanguageTextMesh : MonoBehaviour
{
	[SerializeField] private string _stringID;
	[SerializeField] private LanguageSetting[] _languageSettings;
	private TextMesh _text;
	private MeshRenderer _meshRenderer;
	[SerializeField] private bool _updateOnEnable = true;

	public string stringID
	{
		get { return _stringID; }
		set
		{
			// A new ID clears every cached translation and looks up the current language again.
			// Setting the same ID keeps the caches.
			if (value != _stringID)
			{
				foreach (LanguageSetting setting in _languageSettings)
				{
					setting.initialized = false;
				}
				_stringID = value;
				InitLanguage();
			}
			else
			{
				_stringID = value;
			}
		}
	}

	public TextMesh text
	{
		get
		{
			if (_text == null)
			{
				_text = GetComponent<TextMesh>();
			}

			return _text;
		}
	}

	private MeshRenderer meshRenderer
	{
		get
		{
			if (_meshRenderer == null)
			{
				_meshRenderer = GetComponent<MeshRenderer>();
			}

			return _meshRenderer;
		}
	}

	void Awake()
	{
		if (_text == null)
		{
			_text = GetComponent<TextMesh>();
		}

		if (_meshRenderer == null)
		{
			_meshRenderer = GetComponent<MeshRenderer>();
		}

		// Without clearing, a serialized initialized flag would mark an entry as filled while its
		// text is still unset.
		foreach (LanguageSetting setting in _languageSettings)
		{
			setting.initialized = false;
		}
        
		InitLanguage();

		Configuration.OnLanguageChanged += UpdateText;
	}

	void OnDestroy()
	{
		Configuration.OnLanguageChanged -= UpdateText;
	}

	void OnEnable()
	{
		if (_updateOnEnable)
		{
			InitLanguage();
			UpdateText();
		}
	}

	/// <summary>
	/// Fills only the entry for the current language, and only once until its flag is cleared. An
	/// empty ID skips the lookup entirely.
	/// </summary>
	private void InitLanguage()
	{
		if (_stringID.Equals(string.Empty))
		{
			return;
		}

		if (!_languageSettings[Configuration.Instance.currentLanguage].initialized)
		{
			string textValue = BxLib.BxAds.BxAds.GetInstance().GetLanguageValue(_stringID);
			if (!textValue.Equals(string.Empty) && !textValue.Equals("-"))
			{
				_languageSettings[Configuration.Instance.currentLanguage].text = textValue;
			}
			else
			{
				_languageSettings[Configuration.Instance.currentLanguage].text = _stringID;
			}

			_languageSettings[Configuration.Instance.currentLanguage].initialized = true;
		}
	}

	public void UpdateText()
	{
		UpdateText(Configuration.Instance.currentLanguage);
	}

	public void UpdateText(int languageIndex)
	{
		if (_stringID.Equals(string.Empty))
		{
			return;
		}

		// Font and size are applied first; the text written at the end replaces the possibly
		// unfilled text that ResizeText wrote.
		SetFont(languageIndex);
		ResizeText(languageIndex);

		if (!_languageSettings[languageIndex].initialized)
		{
			InitLanguage();
		}

		text.text = _languageSettings[languageIndex].text;
	}

	public void SetFont()
	{
		SetFont(Configuration.Instance.currentLanguage);
	}

	public void SetFont(int languageIndex)
	{
		// A null font or material in the entry keeps the mesh's current one.
		if (_languageSettings[languageIndex].font != null)
		{
			text.font = _languageSettings[languageIndex].font;
		}

		if (_languageSettings[languageIndex].fontMaterial != null)
		{
			meshRenderer.material = _languageSettings[languageIndex].fontMaterial;
		}
	}

	public void ResizeText()
	{
		ResizeText(Configuration.Instance.currentLanguage);
	}

	public void ResizeText(int languageIndex)
	{
		text.characterSize = _languageSettings[languageIndex].characterSize;
		text.fontSize = _languageSettings[languageIndex].fontSize;
		text.text = _languageSettings[languageIndex].text;
	}
}
