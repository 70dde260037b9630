/*
 * Fills a popup showing the player beside a Facebook friend they passed, or alone when ahead of
 * all, and offers a share. The share button leads through internet and login checks to
 * ShareDialogCalled, which posts via FacebookManager and reports to OnShareCompleted.
 * facebooksharestatus links that flow to OnDisable, so a share that was started but not confirmed
 * is still recorded when the popup goes away.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using LannoLin.Controllers;

public class FacebookAheadFriend : MonoBehaviour {

	string FriendName = string.Empty;
	bool isAheadAll;
	int LevelNo;
	public GameObject beatingFriend;
	public GameObject beatedFriend;

	int facebooksharestatus; //0 didnt share, 1 shared notconfirm,2 shared

	void OnEnable ()
	{		
	}

	void Start()
	{
		Singleton<FlurryController>.Instance.LogFlurryScreen("FB_Ahead_Friend_Screen", false, true, "Flurry;GoogleAnalytics;Firebase");
	}
	
	void OnDisable ()
	{
        // Status 1 means ShareMessage was called but no success came back, so the attempt is
        // logged with false as the last argument; a confirmed share was already logged with true
        // in OnShareCompleted.
        if (facebooksharestatus == 1) {
            Singleton<DataBaseManager>.Instance.InsertSharingData("FacebookAhead", "Facebook", false, false);
		}
	}

	public void SetAhedadFriendData(int _levelNo,bool _isAheadAll)
	{
		StartCoroutine (AhedadFriendWithDelay(_levelNo,_isAheadAll));
	}

	IEnumerator AhedadFriendWithDelay(int _levelNo,bool _isAheadAll)
	{		
		yield return new WaitForSeconds (0.1f);
		isAheadAll = _isAheadAll;
		// LevelNo comes from UserProfile.CurrentLevel and drives both the friend filter and the
		// share text.
		LevelNo = UserProfile.CurrentLevel;

		int _lstIndex = Singleton<FacebookManager>.Instance.lstPlayingFriendsData.FindIndex(f => f.id == Singleton<FacebookManager>.Instance.MeId);
		if (Singleton<FacebookManager>.Instance.lstPlayingFriendsData[_lstIndex].isImageDownloaded) {
			beatingFriend.transform.Find("Image-Profilepic").GetComponent<Image>().sprite = Singleton<FacebookManager>.Instance.lstPlayingFriendsData[_lstIndex].sprite;
		} else {
			// With no sprite downloaded yet, a FacebookImageUpdator on the picture swaps it in
			// when FacebookManager reports the download for this id.
			beatingFriend.transform.Find ("Image-Profilepic").gameObject.AddComponent<FacebookImageUpdator> ().Fb_Id = Singleton<FacebookManager> .Instance.MeId;
		}
		// Only the first space-separated word is shown; a name without spaces is shown whole.
		string name = Singleton<FacebookManager>.Instance.MeName.Split(' ')[0];
		beatingFriend.transform.Find ("Text-Name").GetComponent<Text> ().text = name; 
		if (!isAheadAll)
        {
			// Candidates are friends whose last unlocked level equals LevelNo, with the player
			// left out.
			List<PlayingFriendsData> _lstFriendDatas = Singleton<FacebookManager>.Instance.lstPlayingFriendsData.FindAll(data => 
				data.LastUnlockedLevel == LevelNo 
				&& data.id != Singleton<FacebookManager>.Instance.MeId);
			
			// The first match in list order fills beatedFriend; with no match it is left as it
			// was.
			foreach (var data in _lstFriendDatas)
			{
				PlayingFriendsData mlist = data;
				FriendName = mlist.name.Split(' ')[0];
				name = FriendName;
				if (mlist.isImageDownloaded) {
					beatedFriend.transform.Find ("Image-Profilepic").GetComponent<Image> ().sprite = mlist.sprite;
				} else {
					beatedFriend.transform.Find ("Image-Profilepic").gameObject.AddComponent<FacebookImageUpdator> ().Fb_Id = mlist.id;
				}
				beatedFriend.transform.Find ("Text-Name").GetComponent<Text> ().text = name;
				break;//needs to showsingle text.
			}
		}

	}

	#region button actions...

	public void OnShareButtonPressed(Button clickedButton)
	{
		if (InputController.canInput) {
			Singleton<InputController>.Instance.DisableInputForDelay (0.5f);
			Singleton<UIAudioController>.Instance.OnButtonTap (clickedButton,ButtonTypes.green_button_type_2, true);
			// The 0.4 s delay falls inside the 0.5 s input block, so a second tap cannot queue
			// another share.
			Invoke ("ShareButtonClickCalled", 0.4f);
		}       
	}


	void ShareButtonClickCalled()
	{
		if (!UserProfile.instance.isInternetAvailable ()) {
			GameObject spriteManager = Singleton<StackManager>.Instance.SpawnUIScreen ("Facebook-Connection",false,0.5f,true);
			spriteManager.GetComponent<LoginToFacebook> ().isConnectionCalled = false; 
		} else {
			if (Singleton<FacebookManager>.Instance.isUserLoggedIn ()) {
				ShareDialogCalled ();
			} else {
				Singleton<StackManager>.Instance.SpawnUIScreen ("Facebook-Connection",false,0.5f,true);
			}
		}
	}

	void OnLoginCompleted(bool isSuccess)
	{
		Invoke ("ShareDialogCalled", 0.5f);
	}	

	void ShareDialogCalled()
	{
		if (Singleton<FacebookManager>.Instance.isUserLoggedIn ()) {
			string message = string.Empty;
			string description = string.Empty;
			string link = string.Empty;
			
			if (isAheadAll) {
                description = "Passed level " + LevelNo + " and got ahead of all friends.";
				message = "Yeah! I got ahead of all friends";
				// Random.Range with int bounds excludes the upper bound, so the banner number is
				// 1, 2 or 3.
				int randomBanner = UnityEngine.Random.Range (1, 4);
				link = Singleton<FacebookManager>.Instance.FBBanner_Path + "level_completed_banner_"+randomBanner+".jpg";
			} else {
                description = "Passed level " + LevelNo + " and got ahead of you.";
				message = "Yeah! I got ahead of " + FriendName;
				int randomBanner = UnityEngine.Random.Range (1, 4);
				link = Singleton<FacebookManager>.Instance.FBBanner_Path + "level_completed_banner_"+randomBanner+".jpg";	
			}
            StartLoadingIndicator ();
			// Set before ShareMessage, so closing the popup before the callback arrives is seen by
			// OnDisable as an unconfirmed share.
			facebooksharestatus=1;
			Singleton<FacebookManager>.Instance.ShareMessage (message, description,Singleton<FacebookManager>.Instance.FBStoreLink, link, OnShareCompleted);
		}			
	}

	void OnShareCompleted(bool isDone)
	{
		StopLoadingIndicator ();
		// A false result leaves the status at 1 and keeps the popup open.
		if (isDone) {	
			facebooksharestatus=2;
			Singleton<DataBaseManager>.Instance.InsertSharingData("FacebookAhead","Facebook",false,true);
		    OnClose ();
		}
	}

	void StartLoadingIndicator()
	{
		Singleton<DataBaseManager>.Instance.EnableCommonSync (true,UserProfile.DefaultThresoldTime);
	}

	void StopLoadingIndicator()
	{
		Singleton<DataBaseManager>.Instance.DisableCommonSync (false);
	}

	public void OnCloseButtonPressed(Transform clickedButton)
	{
		if (InputController.canInput) {
			Singleton<InputController>.Instance.DisableInputForDelay (0.5f);
			Singleton<UIAudioController>.Instance.OnButtonTap (clickedButton,ButtonTypes.close_button, true);
			OnClose ();
		}
		
	}	

	void OnClose()
	{
		Singleton<StackManager>.Instance.OnBackButtonPressed (true);
	}

	#endregion
}
