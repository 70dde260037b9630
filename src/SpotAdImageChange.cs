/*
 * Shows a disabled sprite each time the object is enabled and swaps in the normal sprite 1.2
 * seconds later.
 */
using UnityEngine;
using System;
using System.Linq;

public class SpotAdImageChange : MonoBehaviour
{
	public UnityEngine.UI.Image imgSpotAd;
	public Sprite img,Disableimg;
	private void OnEnable()
	{
		imgSpotAd.sprite = Disableimg;
		// Invoke finds the method by its name string, so renaming StaticImage stops the swap.
		Invoke("StaticImage",1.2f);
	}

	void ChangeImage()
	{
		//	Checking for Previously occurred Image
		string imageName = imgSpotAd.sprite.name;
		// Takes the part between the first and second underscore of the name before any dot, for
		// example "ad_Jelly_Off" gives "Jelly"; the name needs at least one underscore.
		string gameName = imageName.Split('.')[0].Split('_')[1];
		int index = CrossPromotionBannerManager.Instance.spotAdSpriteList.FindIndex(f => f.GameName == gameName);
		//	Getting the enabled image of that game
		int imageIndex = CrossPromotionBannerManager.Instance.spotAdSpriteList[index].ImageList.FindIndex(f => f.name.Contains("Enabled"));
		imgSpotAd.sprite = CrossPromotionBannerManager.Instance.spotAdSpriteList[index].ImageList[imageIndex];
	}
	void StaticImage()
	{
		imgSpotAd.sprite = img;
	}
}
