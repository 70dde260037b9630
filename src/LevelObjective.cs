/*
 * Builds a popup listing the level's objectives by copying each active entry under
 * GamePlayUI.instance.ObjectiveRoot into a clone of ObjectiveTemplate; with no template, it copies
 * the count text into txtObjectives instead. The object's name picks the mode. A name containing
 * "Level-Objective-Pause-" gives a static view with check marks on finished objectives. Other
 * "Level-Objective-" names animate the entries in and schedule the exit animation 2.5 seconds
 * later. InitExitAnimation and OnCloseButtonPress share isClosed, so the exit tween and
 * GamePlayUI.OnObjectiveRemoved run at most once per enable cycle.
 */
using DG.Tweening;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class LevelObjective : MonoBehaviour {

	public static LevelObjective instance;
	public Transform ObjectiveTemplate;
	public GameObject MsgText;
	public Text txtObjectives;
	bool isGamePauseCalled = false;
	bool isClosed = false;
	public AnimationCurve PopupAnimation;

	private void Awake()
	{
		// Puts the first child, which carries the DOTweenAnimation used by InitExitAnimation, back
		// at its anchor before any animation runs.
		transform.GetChild (0).transform.GetComponent<RectTransform> ().anchoredPosition = Vector2.zero;
		
		if (instance == null)
		{
			instance = this;
		}
		else
		{
			Destroy(gameObject);
		}
	}

	private void OnEnable ()
	{

		// The pause check must come first, because a pause name also contains "Level-Objective-";
		// only the non-pause popup schedules its own exit.
		if (transform.name.Contains ("Level-Objective-Pause-")) {
			isGamePauseCalled = true;
		} else if (transform.name.Contains ("Level-Objective-")) {
			Invoke ("InitExitAnimation", 2.5f);
		}


		ShowLevelObjective ();


	}

	void Start() {
		if (LannoLin.Controllers.AudioManager.isSoundEnabled) {
			gameObject.audio_playOneShot(GamePlaySounds.instance.objPopUpGoDown);
		}


	}


	void InitExitAnimation()
	{
		// When the close button starts the exit early, this cancels the pending 2.5 s call so the
		// timer cannot fire it again.
		if (IsInvoking ("InitExitAnimation")) {
			CancelInvoke ("InitExitAnimation");
		}

		if (!isClosed) {
			// LandscapeLeft plays the tween with id "Exits_1"; every other orientation plays
			// "Exits".
			if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
				transform.GetChild(0).GetComponent<DOTweenAnimation>().DORestartById("Exits_1");
			} else {
				transform.GetChild(0).GetComponent<DOTweenAnimation>().DORestartById("Exits");
			}
			GamePlayUI.instance.OnObjectiveRemoved();
		}
		// Set even on a repeat call, so the isClosed check here and in OnCloseButtonPress blocks
		// any second exit.
		isClosed = true;
	}

	public void OnExitAnimationCompleted()
	{
	
	}

	private void ShowLevelObjective ()
	{
		// Create Objective Prefabs of level from current level
		
		int objectivesCount = 1;
		List<float> delay = new List<float>();
		delay.Add (0.7f);
		delay.Add (0.81f);
		delay.Add (0.92f);
		delay.Add (0.103f);

		// Each active child of ObjectiveRoot must have a "txt-Count" Text and an "img-objective"
		// Image, since both are read without null checks.
		foreach (Transform item in GamePlayUI.instance.ObjectiveRoot) {
			if (item.gameObject.activeSelf) {
				if (ObjectiveTemplate != null) {
					ObjectiveTemplate.parent.gameObject.SetActive (true);
					if (MsgText != null) {
						MsgText.GetComponent<Text> ().setTextWithID ("txt_levelObj");
					}
					Transform obj = Instantiate (ObjectiveTemplate);
					obj.SetParent (ObjectiveTemplate.parent);
					// The counter starts at 1, so clones are named Objective_Template1,
					// Objective_Template2 and so on, in child order.
					obj.name = "Objective_Template" + objectivesCount;
					obj.Find ("Text").GetComponent<Text> ().text = item.Find ("txt-Count").GetComponent<Text> ().text;
					obj.gameObject.SetActive (true);
					obj.Find ("Image").GetComponent<Image> ().sprite = item.Find ("img-objective").GetComponent<Image> ().sprite;
					// Known sprite names get fixed sizes, for example "bird-1" becomes 89 by 69;
					// any other sprite falls back to its native size.
					if(obj.Find ("Image").GetComponent<Image> ().sprite.name.Equals("objLayer") || obj.Find ("Image").GetComponent<Image> ().sprite.name.Equals("objFish")){
						obj.Find ("Image").GetComponent<RectTransform>().sizeDelta = new Vector2(76f,74f);
					}else if(obj.Find ("Image").GetComponent<Image> ().sprite.name.Equals("bird-1")){
						obj.Find ("Image").GetComponent<RectTransform>().sizeDelta = new Vector2(89,69);
					}
					else if(obj.Find ("Image").GetComponent<Image> ().sprite.name.Contains("worm")){
						obj.Find ("Image").GetComponent<RectTransform>().sizeDelta = new Vector2(76,68);
					}
					else{
						obj.Find ("Image").GetComponent<Image> ().SetNativeSize ();
					}

					if(!isGamePauseCalled){
						if (obj.GetComponent<ButtonUIState>() != null) {
							obj.GetComponent<ButtonUIState> ().initDelay = 0f;
							delay.RemoveAt (0);
							obj.GetComponent<ButtonUIState> ().StartAnimationAfterDelay ();
						} 
					} else {
						// The pause view has no enter animation, so the scale and position are
						// reset here. The check mark "yes" replaces the count when the count text
						// parses to 0, and int.Parse needs that text to be an integer.
						obj.GetComponent<RectTransform>().localScale = Vector3.one;
						obj.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
						obj.Find ("yes").gameObject.SetActive (false);
						if (int.Parse (item.Find ("txt-Count").GetComponent<Text> ().text) == 0) {
							obj.Find ("Text").gameObject.SetActive(false);
							obj.Find ("yes").gameObject.SetActive(true);
						}
						
					}

					objectivesCount++;
				} else {
					// With no template, each active objective overwrites txtObjectives, so the
					// last active child's count is the one shown.
					if(txtObjectives!=null)
					{
						txtObjectives.text = item.Find ("txt-Count").GetComponent<Text> ().text;
					}
				}
			}
		}
	
	}

	public void OnCloseButtonPress() {
		// Only named popups can close, and only once.
		if (!isClosed && transform.name.Contains ("Level-Objective-")) {
			InitExitAnimation();
		}
	}
	
}
