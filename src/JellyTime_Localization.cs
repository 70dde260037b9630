/*
 * Shows all images in JuceTimeImages each time this object is enabled if the current locale's
 * language code is in JuceTime_Languages, and hides them otherwise.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class JellyTime_Localization : MonoBehaviour
{
	List<string> JuceTime_Languages = new List<string>() {"EN"};
	public List<Image> JuceTimeImages = new List<Image>();

	void OnEnable()
	{
		if(JuceTime_Languages.Contains(LocaleManager.Instance.currentLocale.languageLocale))
		{
			foreach(Image im in JuceTimeImages)
			{
				im.enabled = true;
			}
		}
		else
		{
			foreach(Image im in JuceTimeImages)
			{
				im.enabled = false;
			}
		}
	}
	}
