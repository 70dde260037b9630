/*
 * Puts a friend's downloaded Facebook picture on this object's Image: OnEnable subscribes to
 * OnImageDownloadCompleted and checks at once when Fb_Id is already set, and the handler acts only
 * on events whose id equals Fb_Id.
 */
using UnityEngine;
using UnityEngine.UI;

public class FacebookImageUpdator : MonoBehaviour {

	[HideInInspector]public bool isMapProgress;
	public string Fb_Id=string.Empty;

	void OnEnable ()
	{
		FacebookManager.OnImageDownloadCompleted += OnImageDownloadCompleted;

		if (Fb_Id!=string.Empty) {
			OnImageDownloadCompleted (Fb_Id);
		}
	}
	
	void OnDisable ()
	{		
		FacebookManager.OnImageDownloadCompleted -= OnImageDownloadCompleted;	
	}
	void OnImageDownloadCompleted(string uid)
	{
		if (Fb_Id == uid) {
			int _lstIndex = Singleton<FacebookManager>.Instance.lstPlayingFriendsData.FindIndex(f => f.id == uid);
			if (_lstIndex>-1 && Singleton<FacebookManager>.Instance.lstPlayingFriendsData[_lstIndex].isImageDownloaded) {
				gameObject.GetComponent<Image>().sprite = Singleton<FacebookManager>.Instance.lstPlayingFriendsData[_lstIndex].sprite;
				if (isMapProgress) {
					// In map-progress mode the parent's frame/image child is hidden once the real
					// picture is set.
					transform.parent.Find("frame/image").gameObject.SetActive(false);
				}
			}
		}
	}
}
