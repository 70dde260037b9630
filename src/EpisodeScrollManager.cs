/*
 * Builds and scrolls a vertical level map made of episodes, each 3200 content units tall and
 * holding level buttons and background tiles. VirtualEpisodeContent records one episode's objects
 * and the scroll window in which it is shown. EpisodeScrollManager fills that list, adding runtime
 * episodes beyond the serialized ones by cloning existing level and background objects. It keeps
 * active only the episodes whose window contains the current scroll position. Button visuals are
 * built lazily: activating an episode calls back through Instance to style its buttons from
 * UserProfile data, once per initialization cycle. Instance must therefore be set in Awake before
 * any episode is activated or created.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using LannoLin;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One episode of the map: its level range, its background objects and buttons, and the scroll
/// window in which it stays active.
/// </summary>
[Serializable]
public class VirtualEpisodeContent
{
	public string episodeNo;
	public List<GameObject> episodeBg;
	public int startLevel;
	public int endLevel;

	/// <summary>
	/// Inclusive bounds of the scroll positions at which this episode is active, measured in
	/// content units divided by scale. SetupVelocityRange sets them.
	/// </summary>
	public float velocityStartRange;
	public float velocityEndRange;
	/// <summary>
	/// ActivateEpisode and DeActivateEpisode change objects only when this flag flips, so calling
	/// either one again does nothing.
	/// </summary>
	public bool isActive;

	public List<GameObject> levelButtons;

	/// <summary>
	/// Set once the buttons have been styled. OnDisable and SyncMapProgress clear it, so the next
	/// activation restyles the buttons from current progress.
	/// </summary>
	public bool isInitialized;

	public VirtualEpisodeContent ()
	{
	}

	/// <summary>
	/// Styles the buttons before showing them, but only when they are not yet initialized.
	/// </summary>
	public void ActivateEpisode ()
	{
		if (!isActive) {
			InitVirtialEpisode ();
			episodeBg.ForEach (o => o.SetActive (true));
			levelButtons.ForEach (o => o.SetActive (true));
			isActive = true;
		}
	}

	public void DeActivateEpisode ()
	{
		if (isActive) {
			episodeBg.ForEach (o => o.SetActive (false));
			levelButtons.ForEach (o => o.SetActive (false));
			isActive = false;
		}
	}

	/// <summary>
	/// Goes through the manager's static Instance, so Awake must have run first.
	/// </summary>
	public void InitVirtialEpisode ()
	{ 
		if (!isInitialized) {
			EpisodeScrollManager.Instance.InitializeEpisodeContent (this);
			isInitialized = true;
		}
	}

}

public class EpisodeScrollManager : MonoBehaviour
{
	/// <summary>
	/// Only the first Awake assigns this; a later instance does not replace it.
	/// </summary>
	public static EpisodeScrollManager Instance;
	public GameObject episodeContent;
	public ScrollRect episodeScroll;
	public GameObject levelContainer;
	private RectTransform episodeContentRect;
	/// <summary>
	/// Captured in Start. ObserveEpisodeScroll divides by it, so it stays 1 until Start has run.
	/// </summary>
	[HideInInspector] public float episodeScale = 1.0f;

	public List<VirtualEpisodeContent> episodeData;

	public GameObject levelButtonContent;

	[SerializeField] private Color CompletedLevelButtonStroke;
	[SerializeField] private Color UnlockedLevelButtonStroke;
	[SerializeField] private Color HardLevelButtonStroke;
	[SerializeField] private Sprite completeLevelSprite;
	[SerializeField] private Sprite lastUnlockLevelSprite;
	[SerializeField] private Sprite hardLevelSprite;

	public Transform CurrentLevelParticle;
	private int totalRuntimeEpisodes = 2;
	/// <summary>
	/// Height of one episode in content units. Background tiles, copied level positions and scroll
	/// windows are all laid out in multiples of it.
	/// </summary>
	private int epsiodeRectHeight = 3200;
	private bool isEpisodeInitialized;

	/// <summary>
	/// Computes windows for the serialized episodes here; PrepareRuntimeEpisodes recomputes them
	/// after adding runtime ones.
	/// </summary>
	private void Awake ()
	{ 
		if (Instance == null) {
			Instance = this;
		}
		episodeContentRect = episodeContent.GetComponent<RectTransform> ();
		SetupVelocityRange ();
	

	}

	public void PrepareRuntimeEpisodes ()
	{
		// Uses integer division, so 360 levels at 30 per episode gives 12. If 10 episodes are
		// serialized, the loop below creates episodes 11 and 12, in order.
		int totalEpisodes = UserProfile.TotalLevels / UserProfile.EpisodeTotalLevels;
		int newEpisode = totalEpisodes - episodeData.Count;
		if (newEpisode > 0) {
			for (int j = (totalEpisodes - newEpisode) + 1; j <= totalEpisodes; j++) {
				CreateEpisodeContent (j);
			}
		}
		SetupVelocityRange ();

	}

	void Start ()
	{
		episodeScale = episodeContent.transform.localScale.y;
	}

	void OnEnable ()
	{
		OrientationDetector.OnOrientationChanged += OnOrientationChanged;
		// Polls every 0.3 s after a 0.1 s delay. The IsInvoking check keeps a second schedule from
		// starting.
		if (!IsInvoking ("ObserveEpisodeScroll"))
			InvokeRepeating ("ObserveEpisodeScroll", 0.1f, 0.3f);
		// Restyles every episode without scrolling; the delayed call below does the scroll.
		SyncMapProgress (false);
		// The scroll waits 0.2 s, so PrepareRuntimeEpisodes has already created the runtime
		// Level-N buttons by the time MoveEpisodeToLevel1 looks the level up.
		StartCoroutine (SetScrollPositionAfterDelay (UserProfile.LastUnlokedLevel, 0.2f));
		PrepareRuntimeEpisodes ();
	}
	 


	/// <summary>
	/// Zeroing the velocity stops ObserveEpisodeScroll from reacting until the user scrolls again.
	/// The delayed call then re-centres the map on the last unlocked level.
	/// </summary>
	private void OnOrientationChanged (ScreenOrientation obj)
	{
		if (Mathf.Abs (episodeScroll.velocity.y) > 0) {
			episodeScroll.StopMovement ();
			episodeScroll.velocity = Vector2.zero;
		}
		Singleton<GameUIController>.Instance.ShowLoadingScreen (2, true);
		StartCoroutine (SetScrollPositionAfterDelay (UserProfile.LastUnlokedLevel, 0.2f));
	}

	void OnDisable ()
	{
		OrientationDetector.OnOrientationChanged -= OnOrientationChanged;
		// Makes each episode restyle its buttons on its first activation after the object is
		// enabled again.
		episodeData.ForEach (o => {
			o.isInitialized = false;
		});
		CancelInvoke ("ObserveEpisodeScroll");
	}

	IEnumerator SetScrollPositionAfterDelay (int CurrentLevel, float delay)
	{
		yield return new WaitForSeconds (delay); 
		MoveEpisodeToLevel1 (CurrentLevel);
	}

	public void SyncMapProgress (bool refreshEpisode = true)
	{
		// Past level 4, destroys the FreeGiftBox under the Level-4 button if it is still there.
		if (UserProfile.LastUnlokedLevel > 4) {
			Transform childTransform = Instance.levelContainer.transform.Find ("Level-4");
			if (childTransform != null) {
				if (childTransform.Find ("FreeGiftBox") != null) {
					GameObject freeGiftButton = childTransform.Find ("FreeGiftBox").gameObject;
					Destroy (freeGiftButton);
				}
			}
		}

		// Clearing isActive without hiding anything means the next range check calls
		// ActivateEpisode again for episodes in range. Every episode, visible or not, is restyled
		// here.
		episodeData.ForEach (o => {
			o.isInitialized = false;
			o.isActive = false;
			o.InitVirtialEpisode ();
		});
		if (refreshEpisode)
			MoveEpisodeToLevel1 (UserProfile.LastUnlokedLevel);
	}

	void ObserveEpisodeScroll ()
	{
		// Runs only while the scroll is moving. The position is the absolute anchored y divided by
		// scale and truncated, so -4800 at scale 1.5 gives 3200.
		if (Mathf.Abs (episodeScroll.velocity.y) > 0)
			GetEpisodeInScrollRange ((int)Mathf.Abs (episodeContentRect.anchoredPosition.y / episodeScale));
	}

	private void SetupVelocityRange ()
	{
		foreach (var o in episodeData) {
			Transform startLevel = levelContainer.transform.Find ("Level-" + o.startLevel);
			Transform endLevl = levelContainer.transform.Find ("Level-" + o.endLevel);

			// When the first tile sits at 3200*(n-1), as CreateEpisodeContent places it, the
			// window runs from 3200*(n-2) to 3200*(n+1); for episode 3 that is 3200 to 12800.
			// Windows overlap, so several neighbouring episodes are active at once.
			o.velocityStartRange = o.episodeBg [0].transform.localPosition.y - epsiodeRectHeight;
			o.velocityEndRange = o.velocityStartRange + epsiodeRectHeight + 6400;
			// For active episodes this restyles only if isInitialized has been cleared.
			if (o.isActive)
				o.InitVirtialEpisode ();
		}
	}

	private void GetEpisodeInScrollRange (int scrollPosition)
	{
		// Both bounds are inclusive. Episodes outside the window are deactivated in the same pass.
		List<VirtualEpisodeContent> episodesToEnable = episodeData.FindAll (o => o.velocityStartRange <= scrollPosition && o.velocityEndRange >= scrollPosition);

		foreach (var o in episodeData) {
			if (episodesToEnable.Contains (o))
				o.ActivateEpisode ();
			else
				o.DeActivateEpisode ();
		}


	}

	/// <summary>
	/// Styles each button of one episode from UserProfile data for its level range. When a button
	/// has no Level-Content child, one is created from levelButtonContent. The level number is read
	/// from the button name, so buttons must be named Level-N.
	/// </summary>
	public void InitializeEpisodeContent (VirtualEpisodeContent content)
	{
		Transform levelContent1 = null;
		GameObject levelContent = null;
		List<LevelData> data = UserProfile.LevelDetails.FindAll (o => o.LevelNo >= content.startLevel && o.LevelNo <= content.endLevel);
		content.levelButtons.ForEach (o => {
			if (o.transform != null) {
				levelContent1 = o.transform.Find ("Level-Content");
				levelContent = null;
				if (levelContent1 != null) {
					levelContent = levelContent1.gameObject;
				} else {
					levelContent = Instantiate (levelButtonContent) as GameObject;
					levelContent.transform.SetParent (o.transform);
					levelContent.transform.localScale = Vector3.one;
					levelContent.transform.localPosition = Vector3.zero;
					levelContent.SetActive (true);
					levelContent.name = "Level-Content";
				}

				// Strips the Level- prefix, so Level-37 gives 37.
				int levelNo = o.name.Replace ("Level-", string.Empty).TryParseInt (0);

				Text levelText = levelContent.transform.Find ("txt-level").GetComponent<Text> ();
				levelText.text = levelNo.ToString ();

				LevelData tempLevel = data.Find (o1 => o1.LevelNo == levelNo);
				//Check if the current level is hard or not
				bool isHardLevel = false;
				if (UserProfile.instance.HardLevelDataFromList.Contains (levelNo)) {
					isHardLevel = true;
				}



				if (tempLevel != null) {
					
					// Status 1 shows the enabled face. Any other status falls to the locked branch
					// below.
					if (tempLevel.status == 1) {
						
						Transform disable = levelContent.transform.Find ("disable");
						Transform enable = levelContent.transform.Find ("enable");

						if (enable != null) {
							
							disable.gameObject.SetActive (false);
							enable.gameObject.SetActive (true);

							// The last unlocked level with no score yet gets the unlocked or hard
							// look, no stars and the current-level particle. Any other unlocked
							// level gets the completed or hard look with its stars.
							int starCount = tempLevel.LevelStar;
							//Code to change the level-star according the the number.
							if (levelNo == UserProfile.LastUnlokedLevel && tempLevel.LevelScore <= 0) {
								if (isHardLevel) {
									enable.GetComponent<Image> ().sprite = hardLevelSprite;
									levelText.GetComponent<Outline> ().effectColor = HardLevelButtonStroke;
								} else {
									enable.GetComponent<Image> ().sprite = lastUnlockLevelSprite;
									levelText.GetComponent<Outline> ().effectColor = UnlockedLevelButtonStroke;
								}
								for (int i = 1; i <= 3; i++) {
									enable.transform.Find ("star/star-" + i).gameObject.SetActive (false);
								}
								SetCurrentLevelParticle (o.transform);
							} else {
								if (isHardLevel) {
									enable.GetComponent<Image> ().sprite = hardLevelSprite;
									levelText.GetComponent<Outline> ().effectColor = HardLevelButtonStroke;
								} else {
									enable.GetComponent<Image> ().sprite = completeLevelSprite;
									levelText.GetComponent<Outline> ().effectColor = CompletedLevelButtonStroke;
								}

								// Shows stars up to LevelStar: with 2, star-1 and star-2 are on
								// and star-3 is off.
								for (int i = 1; i <= 3; i++) {
									if (i <= starCount) {
										enable.transform.Find ("star/star-" + i).gameObject.SetActive (true);
									} else {
										enable.transform.Find ("star/star-" + i).gameObject.SetActive (false);
									}
								}
							}
						}
						levelText.gameObject.SetActive (true);
					} else {
						// Applies the locked face only while the enabled face is showing, so a
						// button that is already locked is left untouched.
						Transform enable = levelContent.transform.Find ("enable");
						if (enable.gameObject.activeSelf) {
							Transform disable = levelContent.transform.Find ("disable");
							disable.gameObject.SetActive (true);
							if (enable != null) {
								for (int i = 1; i <= 3; i++) {
									enable.transform.Find ("star/star-" + i).gameObject.SetActive (false);
								}
								enable.gameObject.SetActive (false);
							}
							levelText.gameObject.SetActive (false);
						}
					}
				} else {
					// A level with no saved data is treated like a locked level.
					Transform enable = levelContent.transform.Find ("enable");
					if (enable.gameObject.activeSelf) {
						Transform disable = levelContent.transform.Find ("disable");
						disable.gameObject.SetActive (true);
						if (enable != null) {
							for (int i = 1; i <= 3; i++) {
								enable.transform.Find ("star/star-" + i).gameObject.SetActive (false);
							}
							enable.gameObject.SetActive (false);
						}
						levelText.gameObject.SetActive (false);
					}
				}
			}
		});

	}

	/// <summary>
	/// Places the particle 50 units above the button. It is shown unless the _unlockLevel flag,
	/// read through EpisodeScreenManager, is set.
	/// </summary>
	private void SetCurrentLevelParticle (Transform currentLevel)
	{
		
		if (CurrentLevelParticle != null && currentLevel != null) {
			CurrentLevelParticle.localPosition = new Vector3 (currentLevel.localPosition.x, currentLevel.localPosition.y + 50, currentLevel.localPosition.z);
			CurrentLevelParticle.gameObject.SetActive (!EpisodeScreenManager.instance.EpisodeData._unlockLevel);
		}
	}


	/// <summary>
	/// Places the particle the same way for the last unlocked level, but always shows it.
	/// </summary>
	public void SetcurrentUnlockParticle_sync ()
	{ 
		Transform currentLevel = levelContainer.transform.Find ("Level-" + UserProfile.LastUnlokedLevel);
		if (CurrentLevelParticle != null && currentLevel != null) {
			CurrentLevelParticle.localPosition = new Vector3 (currentLevel.localPosition.x, currentLevel.localPosition.y + 50, currentLevel.localPosition.z);
			CurrentLevelParticle.gameObject.SetActive (true);
		}
	}

	/// <summary>
	/// Updates buttons after levelNo unlocks. The previous level gets its completed or hard face,
	/// and the current level gets its unlocked or hard face and the particle.
	/// </summary>
	public void SetCurrentUnlockLevelImage (int levelNo)
	{
		Transform prevLevel = levelContainer.transform.Find ("Level-" + (levelNo - 1));
		if (prevLevel != null) {

			if (UserProfile.instance.HardLevelDataFromList.Contains (levelNo - 1)) {
				prevLevel.transform.Find ("Level-Content/enable").GetComponent<Image> ().sprite = hardLevelSprite;
				prevLevel.Find ("Level-Content/txt-level").GetComponent<Text> ().GetComponent<Outline> ().effectColor = HardLevelButtonStroke;
			} else {
				prevLevel.transform.Find ("Level-Content/enable").GetComponent<Image> ().sprite = completeLevelSprite;
				prevLevel.Find ("Level-Content/txt-level").GetComponent<Text> ().GetComponent<Outline> ().effectColor = CompletedLevelButtonStroke;
			}
			
			LevelData tempLevel = UserProfile.LevelDetails.Find (o => o.LevelNo == (levelNo - 1));
			if (tempLevel != null) {
				// Enables earned stars at zero scale, so they stay invisible until something
				// scales them up.
				for (int i = 1; i <= tempLevel.LevelStar; i++) {
					Transform star = prevLevel.transform.Find ("Level-Content/enable/star/star-" + i);
					star.localScale = Vector3.zero;
					star.gameObject.SetActive (true);
				}

			}
		}
		// For levels up to 7, every level before the previous one is set to the completed face
		// with its stars at full scale. For example, levelNo 5 sets levels 1 to 3.
		if (levelNo <= 7) {
			for (int lvlNo = 1; lvlNo < (levelNo - 1); lvlNo++) {
				Transform level = levelContainer.transform.Find ("Level-" + lvlNo);
				if (level != null) {
					Transform disable = level.transform.Find ("Level-Content/disable");
					Transform enable = level.transform.Find ("Level-Content/enable");
					Transform levelText = level.Find ("Level-Content/txt-level");
					disable.gameObject.SetActive (false);
					enable.GetComponent<Image> ().sprite = completeLevelSprite;
					enable.gameObject.SetActive (true);
					levelText.GetComponent<Text> ().GetComponent<Outline> ().effectColor = CompletedLevelButtonStroke;
					levelText.gameObject.SetActive (true);
					LevelData tempLevel = UserProfile.LevelDetails.Find (o => o.LevelNo == lvlNo);
					if (tempLevel != null) {
						for (int i = 1; i <= tempLevel.LevelStar; i++) {
							Transform star = level.transform.Find ("Level-Content/enable/star/star-" + i);
							star.localScale = Vector3.one;
							star.gameObject.SetActive (true);
						}
					}
				}
			}
		}
		Transform currentLevel = levelContainer.transform.Find ("Level-" + levelNo);
		if (currentLevel != null) {

			if (UserProfile.instance.HardLevelDataFromList.Contains (levelNo)) {
				currentLevel.transform.Find ("Level-Content/enable").GetComponent<Image> ().sprite = hardLevelSprite;
				currentLevel.Find ("Level-Content/txt-level").GetComponent<Outline> ().effectColor = HardLevelButtonStroke;
			} else {
				currentLevel.transform.Find ("Level-Content/enable").GetComponent<Image> ().sprite = lastUnlockLevelSprite;
				currentLevel.Find ("Level-Content/txt-level").GetComponent<Outline> ().effectColor = UnlockedLevelButtonStroke;
			}

			SetCurrentLevelParticle (currentLevel);
		}
	}

	/// <summary>
	/// Scrolls to the level as MoveEpisodeToLevel1 does; with doAnimate the content slides there
	/// in 0.5 s from where it was.
	/// </summary>
	public void MoveEpisodeToLevel (int CurrentLevel, bool doAnimate = false)
	{
		float fromY = episodeContentRect.anchoredPosition.y;
		MoveEpisodeToLevel1 (CurrentLevel);
		if (doAnimate) {
			float toY = episodeContentRect.anchoredPosition.y;
			episodeContentRect.anchoredPosition = new Vector2 (0, fromY);
			// MoveEpisodeToLevel1 has already picked episodes from the target position, so the
			// destination's episodes are active before the slide begins.
			episodeContentRect.DOAnchorPosY (toY, 0.5f);
		}
	}


	/// <summary>
	/// Does nothing if no Level-N button exists. Otherwise it clamps the offset between 0 and the
	/// content height minus 1136, applies it, and activates the episodes in range.
	/// </summary>
	public void MoveEpisodeToLevel1 (int CurrentLevel)
	{
		Transform lastUnlockLevel = levelContainer.transform.Find ("Level-" + CurrentLevel);
		if (lastUnlockLevel != null) {
			float scale = episodeContent.transform.localScale.y; //Scale factor of the episode scroller content
			int ysetOnScreen = (int)lastUnlockLevel.localPosition.y; //Level distance from the top of the container
			int offset = (int)(1136 / scale); //distance from the top of the screen to the level
			// At scale 1, a level at y 1000 gives -(1000 - 1136/5.5), about -793.5, truncated to
			// -793. A level at y 100 gives +106, which the next check turns into 0.
			int scollDistance = (int)(-((ysetOnScreen - offset / 5.5f) * scale));	//Fine tuned the adjustment so that the map opens in the middle of screen
			if (scollDistance > 0)
				scollDistance = 0;
			else {
				//Total y distance of the container - screen height.
				int maxHeight = (int)((episodeContent.GetComponent<RectTransform> ().rect.size.y) * scale - 1136);
				// With two episodes at scale 1, the content is 6625 tall and the limit is 5489, so
				// -6000 becomes -5489.
				if (Mathf.Abs (scollDistance) > maxHeight) {
					scollDistance = (int)(Mathf.Sign (scollDistance) * maxHeight);
				}
			}
			episodeContent.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, scollDistance);

			// Converts back to unscaled units, as ObserveEpisodeScroll does: -793 at scale 1
			// checks position 793.
			int positon = (int)(scollDistance / scale);
			GetEpisodeInScrollRange (Mathf.Abs (positon));
		}
	}

	/// <summary>
	/// Builds episode n at runtime. It grows the containers to n episodes, reuses or clones buttons
	/// and tiles, moves the edge tile and the cloud to the new top, stores the episode at index n-1
	/// and styles it.
	/// </summary>
	public void CreateEpisodeContent (int episodeNumber)
	{
		
		bool isRepeat = false;
		int tempEpisodeNo = 0;
		// Beyond episode 10, layouts repeat from episodes 1 to 10: episode 13 copies episode 3,
		// and episode 20 copies episode 10.
		if (episodeNumber > 10) {

			isRepeat = true;
			tempEpisodeNo = episodeNumber % 10;
			if (tempEpisodeNo == 0) {
				tempEpisodeNo = 10;
			} 

		}

		// Each episode holds thirty levels: episode 13 spans levels 361 to 390.
		int startLevel = ((episodeNumber - 1) * 30) + 1;
		int lastLevel = startLevel + 29;


		GameObject episodeBg = episodeContent.transform.Find ("Background").gameObject;
		GameObject levelBg = levelContainer.transform.Find ("Level-" + 1).gameObject;
		// These sizes cover all n episodes: n=12 gives 38400 for the containers and 38625 for the
		// scroll content.
		int levelHeight = (epsiodeRectHeight * episodeNumber);
		int episodeBgHeight = ((epsiodeRectHeight * episodeNumber));
		int episodeContentHeight = (epsiodeRectHeight * episodeNumber) + 225;
		levelContainer.GetComponent<RectTransform> ().sizeDelta = new Vector2 (640, levelHeight);
		episodeBg.GetComponent<RectTransform> ().sizeDelta = new Vector2 (640, episodeBgHeight);
		episodeContent.GetComponent<RectTransform> ().sizeDelta = new Vector2 (640, episodeContentHeight);



		if (levelContainer != null && levelBg != null) {
			VirtualEpisodeContent existingEpisodeContent = null;
			VirtualEpisodeContent _currentEpisodeContent = new VirtualEpisodeContent ();
			_currentEpisodeContent.episodeNo = episodeNumber.ToString ();
			_currentEpisodeContent.startLevel = startLevel;
			_currentEpisodeContent.endLevel = lastLevel;
			_currentEpisodeContent.levelButtons = new List<GameObject> ();

			// The source episode must already be in episodeData; otherwise new buttons start at
			// the origin.
			if (isRepeat && episodeData.Count >= tempEpisodeNo) {
				existingEpisodeContent = episodeData [tempEpisodeNo - 1];
			}
			// Copied positions are shifted by the distance between the two episodes: for 13 over 3
			// that is (13-3)*3200 = 32000.
			int offset = (episodeNumber - tempEpisodeNo) * 3200;
			for (int i = startLevel; i <= lastLevel; i++) {
				GameObject level = null;
				// Existing Level-N buttons are kept as they are. New clones of Level-1 start
				// hidden and get a Level-N name so later Find calls can locate them.
				if (levelContainer.transform.Find ("Level-" + i) != null) {
					level = levelContainer.transform.Find ("Level-" + i).gameObject;
				}
				int arrayIndex = i - startLevel;
				if (level == null) {
					level = Instantiate (levelBg) as GameObject;
					level.transform.SetParent (levelContainer.transform);
					level.transform.SetAsLastSibling ();
					level.transform.localScale = Vector3.one;

					if (isRepeat && existingEpisodeContent != null) {
						// Copies the button at the same position in the source episode, so level
						// 365 takes the fifth button of episode 3.
						var existingPosition = existingEpisodeContent.levelButtons [arrayIndex].GetComponent<RectTransform> ().anchoredPosition3D;
						level.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (existingPosition.x, existingPosition.y + offset, existingPosition.z);
					} else {
						level.transform.localPosition = Vector3.zero;
					}
					
					level.SetActive (false);
					level.name = "Level-" + i.ToString ();
				}

				_currentEpisodeContent.levelButtons.Add (level);


			}
				
			GameObject episodeContentBg = episodeBg.transform.Find ("1-1").gameObject; 
			_currentEpisodeContent.episodeBg = new List<GameObject> ();
			// Five 640-unit tiles cover the episode's 3200 units; episode 2 places them at 3200,
			// 3840, 4480, 5120 and 5760. Repeated episodes take each tile's sprite from the
			// matching tile of the source episode.
			for (int i = 0; i < 5; i++) {

				GameObject contentBg = null;
				if (episodeBg.transform.Find (episodeNumber + "-" + (i + 1)) != null) {
					contentBg = episodeBg.transform.Find (episodeNumber + "-" + (i + 1)).gameObject;
				} else {
					contentBg = Instantiate (episodeContentBg) as GameObject;
					contentBg.transform.SetParent (episodeBg.transform);
					contentBg.name = episodeNumber + "-" + (i + 1);
				}
				contentBg.transform.SetAsLastSibling ();
				contentBg.transform.localScale = Vector3.one;
				int contentHeight = (3200 * (episodeNumber - 1)) + ((i) * (640));
				contentBg.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (0, contentHeight, 0);
				if (isRepeat && existingEpisodeContent != null) {
					contentBg.GetComponent<Image> ().sprite = existingEpisodeContent.episodeBg [i].GetComponent<Image> ().sprite;
				}
				contentBg.GetComponent<RectTransform> ().sizeDelta = new Vector2 (640, 640);
				contentBg.SetActive (false);
				if (_currentEpisodeContent.episodeBg.Count > i) {
					_currentEpisodeContent.episodeBg [i] = contentBg;
				} else {
					_currentEpisodeContent.episodeBg.Add (contentBg);				
				}
			}

			Transform mapEdgeEffect = null;
			// Removes and destroys the previous episode's (n-1)-6 edge tile, so only the newest
			// pair keeps an edge.
			if (episodeBg.transform.Find ((episodeNumber - 1) + "-6") != null) {
				mapEdgeEffect = episodeBg.transform.Find ((episodeNumber - 1) + "-6");
				if (mapEdgeEffect != null && episodeData [episodeNumber - 2].episodeBg.Contains (mapEdgeEffect.gameObject)) {
					episodeData [episodeNumber - 2].episodeBg.Remove (mapEdgeEffect.gameObject);
					DestroyImmediate (mapEdgeEffect.gameObject);
				}
			}

			GameObject mapEdgeBg = null;
			if (episodeBg.transform.Find (episodeNumber + "-6") != null) {
				mapEdgeBg = episodeBg.transform.Find (episodeNumber + "-6").gameObject;
			} else {
				mapEdgeBg = Instantiate (episodeContentBg) as GameObject;
				mapEdgeBg.transform.SetParent (episodeBg.transform);
				mapEdgeBg.name = episodeNumber + "-6";
			}
			mapEdgeBg.transform.SetAsLastSibling ();
			// Places the edge tile at 3200*(n-1)+3840, which is 7040 for episode 2, and flips it
			// vertically with the -1 y scale.
			mapEdgeBg.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (0, (3200 * (episodeNumber - 1)) + 3840, 0);
			mapEdgeBg.GetComponent<RectTransform> ().sizeDelta = new Vector2 (640, 640);
			mapEdgeBg.transform.localScale = new Vector3 (1f, -1f, 1f);
			if (!_currentEpisodeContent.episodeBg.Contains (mapEdgeBg.gameObject)) {
				_currentEpisodeContent.episodeBg.Add (mapEdgeBg.gameObject);
			}

			Transform Cloud = episodeBg.transform.Find ("ComingSoon-Cloud");
			if (Cloud != null) {
				// Moves the cloud to n*1600+100, which is 19300 for episode 12. Ownership passes
				// from episode n-1 to this episode, so the cloud is shown and hidden with the
				// newest episode.
				int cloudHeight = (episodeNumber * 1600) + 100;
				Cloud.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (0, cloudHeight, 0);
				if (!_currentEpisodeContent.episodeBg.Contains (Cloud.gameObject)) {
					_currentEpisodeContent.episodeBg.Add (Cloud.gameObject);
				}
				if (episodeData [episodeNumber - 2].episodeBg.Contains (Cloud.gameObject)) {
					episodeData [episodeNumber - 2].episodeBg.Remove (Cloud.gameObject);
				}

				Cloud.SetAsLastSibling ();
			}

			// Moving these four children back to the end keeps them drawn after the cloned
			// buttons, because later siblings render on top in Unity UI.
			levelContainer.transform.Find ("MovingObject").GetComponent<RectTransform> ().SetAsLastSibling ();
			levelContainer.transform.Find ("level_unlock_particle").GetComponent<RectTransform> ().SetAsLastSibling ();
			levelContainer.transform.Find ("level_selected").GetComponent<RectTransform> ().SetAsLastSibling ();
			levelContainer.transform.Find ("last_level_stars").GetComponent<RectTransform> ().SetAsLastSibling ();

			// Replaces the entry when index n-1 exists and appends otherwise. An appended entry
			// lands at n-1 only if episodes are created in order, as PrepareRuntimeEpisodes does.
			if (episodeData.Count >= episodeNumber) {
				episodeData [episodeNumber - 1] = _currentEpisodeContent;
			} else {
				episodeData.Add (_currentEpisodeContent);
			}
			// Styles the buttons immediately, though cloned ones stay hidden until a range check
			// activates the episode.
			_currentEpisodeContent.InitVirtialEpisode ();
		}
	}
}
