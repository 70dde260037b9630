/*
 * Keeps a text showing a localized string with its ### mark replaced by PowerCount, refreshed 0.2
 * s after each enable and on each locale change while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class Textsetter_localize : MonoBehaviour {

	public int PowerCount;
	public string LocalizeId;

	void OnEnable()
	{
		LocaleManager.OnLocaleChangedEvent += OnLocaleChanged;
		Invoke ("CallLocaleChanged", 0.2f);
	}

	public void CallLocaleChanged()
	{
		OnLocaleChanged (LocaleManager.Instance.currentLocale);
	}

	void OnLocaleChanged(Locale obj)
	{
		GetComponent<Text>().setFormattedTextWithID (LocalizeId, new TextFormation("###", PowerCount + string.Empty));
	}

	void OnDisable()
	{
		LocaleManager.OnLocaleChangedEvent -= OnLocaleChanged;
	}

}
