/*
 * Resizes the attached Image to its sprite's native size a tenth of a second after each enable;
 * doGetBigBanner is not read here.
 */
using LannoLin;
using UnityEngine;
using UnityEngine.UI;

public class GetSpotAdBanner : MonoBehaviour
{
    public bool doGetBigBanner;

	private Image img_banner;

	private void OnEnable()
	{
        img_banner = this.GetComponent<Image>();  
        
        Invoke("GetBanner", 0.1f);
    }

    void GetBanner()
    {
        img_banner.SetNativeSize();
    }
}
