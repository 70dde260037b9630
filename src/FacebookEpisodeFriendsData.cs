/*
 * Places markers on the episode map showing how far the player's Facebook friends have got. It
 * redraws when DataBaseManager reports friends' last unlocked levels or when ShowFriendsData is
 * called, and clears the markers on logout; both static subscriptions live only between OnEnable
 * and OnDisable. Each redraw destroys the markers in fb_Display, groups friends by
 * LastUnlockedLevel and attaches one frame beside each matching level node.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class FacebookEpisodeFriendsData : MonoBehaviour
{
	public GameObject MultipleFriendsFrame;
	public GameObject SingleFriendFrame;

	/// <summary>
	/// Every marker placed on the map, so the next redraw or a logout can destroy it.
	/// </summary>
	List<GameObject> fb_Display = new List<GameObject>();

	void OnEnable ()
	{
		DataBaseManager.OnFriendsLastUnlockedLevelFetched += HandleOnFriendsLastUnlockedLevelFetched;
		FacebookManager.OnLogoutCompleted += OnLogoutCompleted;
	}

	void OnLogoutCompleted (bool obj)
	{
		DestroyAllObjects();
	}
	
	void OnDisable ()
	{
		DataBaseManager.OnFriendsLastUnlockedLevelFetched -= HandleOnFriendsLastUnlockedLevelFetched;
		FacebookManager.OnLogoutCompleted -= OnLogoutCompleted;
	}

	void DestroyAllObjects()
	{
		if (fb_Display.Count > 0) {
			foreach (var data in fb_Display) {
				Destroy(data);
			}
		}
	}

	public void ShowFriendsData()
	{
		HandleOnFriendsLastUnlockedLevelFetched ();
	}

	void HandleOnFriendsLastUnlockedLevelFetched ()
	{
		DestroyAllObjects();
		// Markers are drawn only when GetCurrentRunningSpecialTheme returns string.Empty;
		// otherwise the map is just left cleared.
		if (UserProfile.instance.GetCurrentRunningSpecialTheme () == string.Empty) {
		
			ShowFaceBookFriendsData ();
		}
	}

	void ShowFaceBookFriendsData()
	{
		if (EpisodeScreenManager.instance != null && EpisodeScreenManager.instance._movingObject.GetComponent<EpisodeScreenFrameMove> () != null) {
			EpisodeScreenManager.instance._movingObject.GetComponent<EpisodeScreenFrameMove> ().DisableMultipleFriend ();
		}
		// Needs a logged-in user and more than one entry in lstPlayingFriendsData; otherwise
		// nothing is placed, though the moving object is still reordered at the end.
		if (Singleton<FacebookManager>.Instance.isUserLoggedIn () && Singleton<FacebookManager>.Instance.lstPlayingFriendsData.Count > 1) {
			var mulList = new List<PlayingFriendsData> ();
			int StartLevel = (EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber - 1) * UserProfile.EpisodeTotalLevels + 1;
			int EndLevel = EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber * UserProfile.EpisodeTotalLevels;

			// The range covers every level from 1 to UserProfile.TotalLevels, so friends on any
			// episode are placed.
			StartLevel = 1;
			EndLevel = UserProfile.TotalLevels;
			var allFBFriends = Singleton<FacebookManager>.Instance.lstPlayingFriendsData.FindAll (f => 
				f.LastUnlockedLevel >=StartLevel 
				&& f.LastUnlockedLevel <=EndLevel
				&& f.id != Singleton<FacebookManager>.Instance.MeId);
			mulList.Clear ();
			foreach(var af in allFBFriends)
			{
				mulList.Add (new PlayingFriendsData(af.id, af.name, af.LastUnlockedLevel));
			}

			if (mulList.Count > 0) {
				// Sorting by level lets the loop act only when the level differs from the previous
				// one, so three friends on level 12 produce a single frame.
				mulList = mulList.OrderBy (data => data.LastUnlockedLevel).ToList ();
				int tempLastUnlockedLevel = 0;
				int tempLevelNumber = 0;
				foreach (var mlist in mulList) {
                    	
					if (tempLastUnlockedLevel != mlist.LastUnlockedLevel) {
						tempLastUnlockedLevel = mlist.LastUnlockedLevel;
						if (tempLastUnlockedLevel < UserProfile.TotalLevels) {
							// Rounds up to an episode number below the last level: if
							// EpisodeTotalLevels were 20, level 40 gives 40/20 + 0 = 2 and level
							// 41 gives 2 + 1 = 3.
							int moreLvl = (tempLastUnlockedLevel % UserProfile.EpisodeTotalLevels == 0) ? 0 : 1;
							tempLevelNumber = (tempLastUnlockedLevel / UserProfile.EpisodeTotalLevels) + moreLvl;
						} else {
							tempLevelNumber = tempLastUnlockedLevel / UserProfile.EpisodeTotalLevels;
						}
						GameObject tempGameObj;                        
                        int sameLevelFriendCount = mulList.FindAll (data => data.LastUnlockedLevel == mlist.LastUnlockedLevel).Count;
						// Two or more friends on one level share a multiple-friend frame showing
						// one picture, named with count and level, e.g. FBLevelFRImg_3_12.
						if (sameLevelFriendCount > 1) {
							tempGameObj = (GameObject)Instantiate (MultipleFriendsFrame);
							// Deactivated before FacebookImageUpdator may be added, so that
							// component's OnEnable runs at the later SetActive(true), once Fb_Id
							// is set, and can apply an already downloaded picture at once.
							tempGameObj.gameObject.SetActive (false);
							tempGameObj.name = "FBLevelFRImg_" + sameLevelFriendCount + "_" + tempLastUnlockedLevel;
							int _lstIndex = mulList.FindIndex(f => f.id == Singleton<FacebookManager>.Instance.MeId);
							int myLastUnlockedLevel = 0;
							if(_lstIndex >-1){
								myLastUnlockedLevel = mulList[_lstIndex].LastUnlockedLevel;
							}
							if(_lstIndex >-1 && myLastUnlockedLevel == tempLastUnlockedLevel){
								if (mulList[_lstIndex].isImageDownloaded) {
									tempGameObj.transform.Find("user_fb_Image").GetComponent<Image>().sprite = mulList[_lstIndex].sprite;
								} else {
									tempGameObj.transform.Find ("user_fb_Image").gameObject.AddComponent<FacebookImageUpdator> ().Fb_Id = mulList[_lstIndex].id;
								}
							}
							else{
								if (mlist.isImageDownloaded) {
									tempGameObj.transform.Find ("user_fb_Image").GetComponent<Image> ().sprite = mlist.sprite;
								} else {
									tempGameObj.transform.Find ("user_fb_Image").gameObject.AddComponent<FacebookImageUpdator> ().Fb_Id = mlist.id;
								}
							}
						} else {
							tempGameObj = (GameObject)Instantiate (SingleFriendFrame);
							tempGameObj.gameObject.SetActive (false);
							tempGameObj.name = "FBLevelFRImg_" + 1 + "_" + tempLastUnlockedLevel;
							if (mlist.isImageDownloaded) {
								tempGameObj.transform.Find ("user_fb_Image").GetComponent<Image> ().sprite = mlist.sprite;
							} else {
								tempGameObj.transform.Find ("user_fb_Image").gameObject.AddComponent<FacebookImageUpdator> ().Fb_Id = mlist.id;
							}
						}
						tempGameObj.transform.Find ("user_fb_Image").gameObject.SetActive (true);
						int lv = 1;
						lv = tempLastUnlockedLevel;
						if (EpisodeScreenManager.instance._container_episodeLevel != null) {
							var _parentObj =  EpisodeScreenManager.instance._container_episodeLevel.transform.Find("Level-" + lv);
							if(_parentObj!=null){
								// Parented to the level node first with worldPositionStays false,
								// so the anchored offset below is measured from that node.
								tempGameObj.transform.SetParent (EpisodeScreenManager.instance._container_episodeLevel.transform.Find ("Level-" + lv).transform, false);
								tempGameObj.GetComponent<RectTransform> ().SetAsFirstSibling ();
								tempGameObj.transform.localScale = Vector3.one;
								// Between 40 and 180 or below -180 on the level node's local x,
								// the marker sits 80 to the right; anywhere else, for example x =
								// 0 or x = 200, it sits 80 to the left.
								if (_parentObj.localPosition.x > 40 && _parentObj.localPosition.x < 180) {
									tempGameObj.transform.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (80, 15, 0);
								} else if (_parentObj.localPosition.x < -180) {
									tempGameObj.transform.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (80, 15, 0);
								} else {
									tempGameObj.transform.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (-80, 15, 0);
								}
								tempGameObj.gameObject.SetActive (true);
								// Moving it into the container keeps its world position, and
								// SetAsLastSibling makes it draw after the level nodes.
								tempGameObj.transform.SetParent (EpisodeScreenManager.instance._container_episodeLevel);
								tempGameObj.GetComponent<RectTransform> ().SetAsLastSibling ();
								fb_Display.Add (tempGameObj);
								tempGameObj = null;
							}
							else{
								// With no matching Level-n node, or no container, the frame is
								// destroyed instead of being tracked.
								Destroy(tempGameObj);
								tempGameObj=null;
							}
						} else {
							Destroy(tempGameObj);
							tempGameObj=null;
						}
					}
				}				
			}
		}
		if (!EpisodeScreenManager.instance.isEventLevel) {
			EpisodeScreenManager.instance._movingObject.transform.SetAsLastSibling ();
		}
	}
}
