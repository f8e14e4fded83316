/*
 * Extension methods that localize a Text or TextMeshPro label by key, with optional format
 * parameters. They reuse any Localize component already on the object, or add the matching
 * subtype, then hand it the key.
 */
using UnityEngine.UI;
using TMPro;
using CalviNor;

public static class LocalizationExtension
{
	public static void SetLocalization(this Text text, string key)
	{
		// Any existing Localize subtype is reused as it is, even one made for the other text type.
		Localize l = text.GetComponent<Localize>();
		if(!l)
		{
			l = text.gameObject.AddComponent<UILocalize>();
		}
		l.Set(key);
	}
	
	public static void SetLocalization(this Text text, string key, params string[] parameters)
	{
		Localize l = text.GetComponent<Localize>();
        if (!l)
        {
            l = text.gameObject.AddComponent<UILocalize>();
        }
        l.Set(key, parameters);
		
	}
	
	public static void SetLocalization(this TextMeshProUGUI text, string key)
	{
		Localize l = text.GetComponent<Localize>();
        if (!l)
        {
            l = text.gameObject.AddComponent<TMProLocalize>();
        }
        l.Set(key);
	}
	
	public static void SetLocalization(this TextMeshProUGUI text, string key, params string[] parameters)
	{
		Localize l = text.GetComponent<Localize>();
        if (!l)
        {
            l = text.gameObject.AddComponent<TMProLocalize>();
        }
        l.Set(key, parameters);
	}
}
