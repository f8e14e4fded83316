/*
 * Maps the game's language name to a locale code and passes it to the SDK scanner every time
 * localization updates.
 */
using UnityEngine;
using CalviNor;

public class PelreRaLocalization : Singleton<PelreRaLocalization>
{
	protected virtual void OnEnable()
	{
		Localization.LocalizeUpdate += OnLocalize;
	}
	
	protected virtual void OnDisable()
	{
		Localization.LocalizeUpdate -= OnLocalize;
	}
	
	public void OnLocalize()
	{
		string language = Localization.language;
		
		// Any language not listed below falls back to "en".
		string valueToLoad = "en";
		switch( language )
		{
		case "English":
			valueToLoad = "en";
			break;
		case "French":
			valueToLoad = "fr";
			break;
		case "German":
			valueToLoad = "de";
			break;
		case "Italian":
			valueToLoad = "it";
			break;
		case "Portuguese":
			valueToLoad = "pt";
			break;
		case "BrazilianPortuguese":
			valueToLoad = "pt-BR";
			break;
		case "Japanese":
			valueToLoad = "ja";
			break;
		case "LatinSpanish":
			valueToLoad = "es-MX";
			break;
		case "Spanish":
			valueToLoad = "es";
			break;
		case "Korean":
			valueToLoad = "ko";
			break;
		// The short names "SC" and "TC" map to the mainland and Taiwan Chinese codes.
		case "SC":
			valueToLoad = "zh-CN";
			break;
		case "TC":
			valueToLoad = "zh-TW";
			break;
		case "Turkish":
			valueToLoad = "tr";
			break;
		case "Russian":
			valueToLoad = "ru";
			break;
		}
		
		
		PelreRa.Sdk.PCOSdkManager.Instance.SetLocalization (valueToLoad);
	}
}
