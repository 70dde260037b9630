/*
 * Central UI singleton for the game scene. It shows and fades the loading overlays, reacts to the
 * app moving to and from the background, schedules local notifications, and measures the screen to
 * tell phones from larger devices. Going to the background runs OnWentBackground, which schedules
 * notifications from the life, tournament, daily-reward and inactivity state and then stores a
 * Unix timestamp. Coming back runs OnComingFromBackgroud, which logs any notification reward data
 * to the database after a delay and compares that timestamp with the current time in
 * CheckForSession. The two handlers share the PlayerPrefs keys DayChangeNotification and
 * LastSessionTimeStamp_spotad.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using System;

namespace LannoLin
{
	namespace Controllers
	{
		public class GameUIController : Singleton<GameUIController>
		{
			public Camera UICamera;
			public Canvas UICanvas;
			public GameObject loadingScreen;
			public GameObject loadingHintScreen;

			[HideInInspector]
			public bool isSidePanelOpen = false;

			public  GameObject particleSpawnerObject;

			[HideInInspector]
			public bool isGetLocalnotificationReward = false;
			/// <summary>
			/// Day bucket (7, 15 or 30) chosen by GetRewardDataNotificationDetails, together with
			/// isGetLocalnotificationReward.
			/// </summary>
			private int getLocalnotificationDay = 0;

			public GameObject decorationContent;

			public int lastUnlockedLevel = 1;

			/// <summary>
			/// Seconds the app may stay in the background before CheckForSession sets
			/// SessionReset_spotad; nothing in this class sets that flag back to false.
			/// </summary>
			public int sessionTimeOut_spotad = 120;
			public bool SessionReset_spotad = true;

			void Awake()
			{
				Application.targetFrameRate = 60;
			}

			void OnEnable()
			{
				if (NotificationController.Instance != null)
					NotificationController.Instance.InitNotification();

				// One second later, ResetNotification asks NotificationController again whether
				// the app was started from a notification.
				Invoke("ResetNotification", 1f);
			}

			void Start()
			{
			}

			public void PlayButtonTapSound()
			{
			}

			public void ActivateParticleSpawner()
			{
				particleSpawnerObject.SetActive(true);
			}

			public void showLoadingHintScreen(float loadTime, bool FadeinLoading = false)
			{
				loadingHintScreen.SetActive(true);

				if (!FadeinLoading)
				{
					loadingHintScreen.GetComponent<LoadingHint>().FadeInLoadScreen(false);
				}
				else
				{
					loadingHintScreen.GetComponent<LoadingHint>().FadeInLoadScreen(true);
				}

				// A positive loadTime schedules the fade-out 0.25 s early, so 2 s calls
				// HideLoadingHintScreen at 1.75 s. Any pending hide is cancelled first, so only
				// the latest call's timer fires. With zero or a negative value, the screen stays
				// up until it is hidden explicitly.
				if (loadTime > 0)
				{
					CancelInvoke("HideLoadingHintScreen");

					//Invoke the existing function to hide the loading hint screen after the provided time has passed
					Invoke("HideLoadingHintScreen", loadTime - 0.25f);
				}
			}

			public void HideLoadingHintScreen()
			{

				// The fade-out runs only while the overlay is active, so a hide without a prior
				// show does nothing.
				if (loadingHintScreen.activeSelf)
				{
					loadingHintScreen.GetComponent<LoadingHint>().FadeOutLoadScreen();
				}
			}

			public void ShowLoadingScreen()
			{
				loadingScreen.SetActive(true);
			}

			public void ShowLoadingScreen(float loadTime, bool FadeinLoading = false)
			{
				loadingScreen.SetActive(true);

				if (!FadeinLoading)
				{
					loadingScreen.GetComponent<Loading>().FadeInLoadScreen(false);
				}
				else
				{
					loadingScreen.GetComponent<Loading>().FadeInLoadScreen(true);
				}

				// Same timing as the hint screen: the pending HideLoadingScreen is cancelled, then
				// fired 0.25 s before loadTime.
				if (loadTime > 0)
				{
					CancelInvoke("HideLoadingScreen");

					//Invoke the existing function to hide the loading screen after the provided time has passed
					Invoke("HideLoadingScreen", loadTime - 0.25f);
				}
			}

			public void HideLoadingScreen()
			{
				if (loadingScreen.activeSelf)
				{
					loadingScreen.GetComponent<Loading>().FadeOutLoadScreen();
				}
			}

			public void QuitGame(float delay)
			{
				Invoke("QuitThisGame", delay);
			}

			void QuitThisGame()
			{
				// Rather than quitting, this calls the Android activity's moveTaskToBack through
				// JNI, which needs the Android player.
				AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
				jo.Call<bool>("moveTaskToBack", true);
			}

			public int GetCurrentTimeStamp()
			{
				// Whole seconds since the Unix epoch in UTC, cast to int; CheckForSession compares
				// two of these values.
				int timestamp = (int)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
				return timestamp;
			}

			private void SetNotification()
			{
				// Nothing is scheduled when the player has turned notifications off (the key
				// defaults to on) or when GamePlayUI.withCreator is set.
				if (PlayerPrefs.GetInt("notificationsEnabled", 1) == 1 && !GamePlayUI.withCreator)
				{

					//Check for life notification
					if (!LifeController.Instance.isInfiniteTimer && LifeController.Instance.livesCount < LifeController.Instance.maxLivesCount)
					{
						double remainingSecs = 0;
						// Time until all lives are full: the wait for the next refill plus one
						// refill period for each further missing life. With max 5, 2 lives, the
						// next refill in 100 s and 1800 s per life: 100 + (5 - 2 - 1) * 1800 =
						// 3700 s. Waits of 10 s or less get no notification.
						remainingSecs = ((LifeController.Instance.refillTimer - UnbiasedTime.Instance.Now()).TotalSeconds) + ((LifeController.Instance.maxLivesCount - LifeController.Instance.livesCount - 1) * LifeController.Instance.lifeRefillTime.TotalSeconds);
						if (remainingSecs > 10)
						{
							NotificationController.Instance.setNotification((float)remainingSecs, Constants.GameName, LocaleManager.Instance.GetTextFromID("FullLifeRefill_Notification"), "ENERGY", "1", "L-Life");
						}
					}

					//Check for remaining tournament time
					if (LevelTournamentTimer_Repeat.Instance != null && LevelTournamentTimer_Repeat.Instance.RemainingTime_Repeat > 0)
					{
						double remainingSecs = LevelTournamentTimer_Repeat.Instance.RemainingTime_Repeat;
						if (remainingSecs > 10)
						{
							string _msg = string.Empty;
							// Level_5 takes precedence over Level_10. If neither is active, the
							// notification is still scheduled, with an empty message.
							if (TournamentManager.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_5))
							{
								_msg = LocaleManager.Instance.GetTextFromID("RepeatTrnment1_Notification");
							}
							else if (TournamentManager.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_10))
							{
								_msg = LocaleManager.Instance.GetTextFromID("RepeatTrnment2_Notification");
							}
							NotificationController.Instance.setNotification((float)remainingSecs, Constants.GameName, _msg, "TOURNAMENT", "0", "NONE");
						}
					}

					if (DailyRewardManager.Instance != null)
					{
						DailyRewardManager.Instance.DailyRewardSetNotification();
					}

					// Creator, debug and non-live users store the device clock, while live users
					// store the UnbiasedTime clock. GetRewardDataNotificationDetails reads this
					// value back with the same choice of clock.
					if (GamePlayUI.withCreator || Debug.isDebugBuild || IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
					{
						PlayerPrefs.SetString("DayChangeNotification", System.DateTime.Now.ToString());

					}
					else
					{
						PlayerPrefs.SetString("DayChangeNotification", UnbiasedTime.Instance.Now().ToString());
					}
					PlayerPrefs.Save();

					// workflow  - Send one after 3 days , incase offer for unlocking last level
					if (UserProfile.LastUnlokedLevel > 50)
					{
						// 60 * 60 * 24 * 3 = 259200 seconds, i.e. three days. This one is sent
						// only once more than 50 levels are unlocked, while the 7- and 14-day
						// reminders below go to everyone.
						NotificationController.Instance.setNotification((float)((60 * 60 * 24) * 3), Constants.GameName, LocaleManager.Instance.GetTextFromID("GamePlay1_Notification"), "Day3", "1", "L-Day3");
					}
					// Send 1 notification after 7 days
					NotificationController.Instance.setNotification((float)((60 * 60 * 24) * 7), Constants.GameName, LocaleManager.Instance.GetTextFromID("GamePlay2_Notification"), "Day7", "1", "L-Day7");
					// Send second notification after 14 days
					NotificationController.Instance.setNotification((float)((60 * 60 * 24) * 14), Constants.GameName, LocaleManager.Instance.GetTextFromID("GamePlay2_Notification"), "Day14", "1", "L-Day14");
				}
			}

			void OnApplicationPause(bool pause)
			{
				// Pause events in the first 10 seconds after startup are ignored. pauseCalled
				// makes each direction run once per cycle, so repeated pause or resume events do
				// not rerun the handlers.
				if (Time.realtimeSinceStartup > 10f)
				{
					if (!pause)
					{
						// On Coming from background
						if (pauseCalled && !GamePlayUI.withCreator)
						{
							OnComingFromBackgroud();
							pauseCalled = false;
						}
					}
					else
					{
						// On going to the background.
						if (!pauseCalled && !GamePlayUI.withCreator)
						{
							OnWentBackground();
							pauseCalled = true;
						}
					}
				}
			}

			bool pauseCalled = false;

			void OnWentBackground()
			{
				if (NotificationController.Instance != null)
				{
					NotificationController.Instance.checkStartedFromNotification();
				}

				SetNotification();
				// Records when the app went to the background, for CheckForSession to compare on
				// return.
				PlayerPrefs.SetString("LastSessionTimeStamp_spotad", GetCurrentTimeStamp().ToString());
			}

			void OnComingFromBackgroud()
			{
				if (NotificationController.Instance != null)
				{
					NotificationController.Instance.checkStartedFromNotification();
					string rewardDataReceived = NotificationController.Instance.getRewardData();
					if (!string.IsNullOrEmpty(rewardDataReceived))
					{
						// Reward data is split on '|' and only the second field is used. A second
						// field such as L-Day7 contains Day7, so it is logged as reward given; any
						// other id is logged as not given.
						string[] _str1 = rewardDataReceived.Split(new char[]{'|'});
						if (_str1.Length > 1)
						{
							string str1 = _str1[1];
							if (str1.Contains("Day7") || (str1.Contains("Day14") || (str1.Contains("Day30"))))
							{
								StartCoroutine(SendNotificationDataWithDelay(_str1[1], true, 5f));
							}
							else
							{
								StartCoroutine(SendNotificationDataWithDelay(_str1[1], false, 5f));
							}
						}
					}
				}

				Invoke("ResetNotification", 0.2f);

				CheckForSession();
			}

			IEnumerator SendNotificationDataWithDelay(string notificationId, bool isRewardGiven, float delay)
			{
				// The delay is scaled by GamePlay.TimeDecreaseFactor before the notification is
				// written to the database.
				yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * delay);

				DataBaseManager.Instance.InsertNotificationData(notificationId, isRewardGiven);
			}

			void ResetNotification()
			{
				if (!GamePlayUI.withCreator)
				{
					if (NotificationController.Instance != null)
					{
						NotificationController.Instance.checkStartedFromNotification();
					}
				}
			}

			void GetRewardDataNotificationDetails()
			{
				DateTime _tempDateTime;
				DateTime _nowDateTime;
				if (GamePlayUI.withCreator || Debug.isDebugBuild || IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
				{
					_tempDateTime = System.DateTime.Now;
					System.DateTime.TryParse(PlayerPrefs.GetString("DayChangeNotification", System.DateTime.Now.ToString()), out _tempDateTime);
					_nowDateTime = System.DateTime.Now;
				}
				else
				{
					_tempDateTime = UnbiasedTime.Instance.Now();
					System.DateTime.TryParse(PlayerPrefs.GetString("DayChangeNotification", UnbiasedTime.Instance.Now().ToString()), out _tempDateTime);
					_nowDateTime = UnbiasedTime.Instance.Now();
				}

				// Days elapsed since DayChangeNotification was stored choose the bucket: 16 days
				// gives 15, 40 gives 30, and under 7 leaves the flag and day unchanged. If parsing
				// fails, TryParse outputs DateTime.MinValue, so the gap counts as at least 30
				// days.
				TimeSpan difference = _nowDateTime - _tempDateTime;

				if (difference.Days >= 30)
				{
					isGetLocalnotificationReward = true;
					getLocalnotificationDay = 30;
				}
				else if (difference.Days >= 15)
				{
					isGetLocalnotificationReward = true;
					getLocalnotificationDay = 15;
				}
				else if (difference.Days >= 7)
				{
					isGetLocalnotificationReward = true;
					getLocalnotificationDay = 7;
				}
				// The reward is checked only while MainMenu is on top of the screen stack, with
				// input blocked for a scaled 5 seconds.
				if (isGetLocalnotificationReward && StackManager.Instance.PeekScreen().name.Equals("MainMenu"))
				{
					InputController.Instance.DisableInputForDelay(5f * GamePlay.TimeDecreaseFactor);
					CheckLocalNotificationReward();
				}

			}

			public void CheckLocalNotificationReward()
			{
			}



			/// <summary>
			/// Check For Session_SpotAd
			/// </summary>
			public void CheckForSession()
			{
				long _temp1 = 0;
				// A missing or unparsable timestamp gives 0, so the difference is the whole epoch
				// time and the session resets. For example, stored 1000 and now 1150 gives 150 >
				// 120, which resets it.
				Int64.TryParse(PlayerPrefs.GetString("LastSessionTimeStamp_spotad", "0"), out _temp1);
				long _temp2 = GetCurrentTimeStamp();
				long difference = _temp2 - _temp1;

				if (difference > sessionTimeOut_spotad)
				{
					SessionReset_spotad = true;
				}
			}

			public bool isPhone
			{
				get
				{
					// The screen is measured only once; later reads return the cached result.
					if (isScreenDetected)
					{
						return _isPhone;
					}
					else
					{
						return GetScreen();
					}
				}
				set
				{
					_isPhone = value;
				}
			}

			private bool isScreenDetected = false;
			bool _isPhone = false;

			bool GetScreen()
			{
				// Converts pixels to inches using dpi. At 1080x1920 and 440 dpi that is 2.45 by
				// 4.36 inches, a diagonal of about 5.0, which is under 6.5 and so counts as a
				// phone. A dpi of 0 makes the sizes infinite or NaN, and the comparison then
				// reports not a phone.
				float height = Screen.height / Screen.dpi;
				float width = Screen.width / Screen.dpi;

				float screenDiagonalSize = Mathf.Sqrt(height * height + width * width);

				if (screenDiagonalSize < 6.5f)
				{
					_isPhone = true;
				}
				else
				{
					_isPhone = false;
				}
				isScreenDetected = true;
				return _isPhone;
			}

			public RectTransform BoostBG;

			private void DisableBlackBG()
			{
				if (BoostBG != null)
				{
					BoostBG.gameObject.SetActive(false);
				}
			}

			public void DisableBlackScreenForboostScreen()
			{
				// Hides BoostBG after 0.3 seconds, and does nothing if it is unassigned.
				Invoke("DisableBlackBG", 0.3f);
			}

			public void IOS_Vibrate(int mode = 2)
			{
			}


			[SerializeField]
			bool decoratePopup;

			public void DecoratePopup(GameObject content, Vector2 decorPosition)
			{
				// Decoration is added only when decoratePopup is enabled in the Inspector.
				if (decoratePopup)
				{
					GameObject temp = Instantiate(decorationContent) as GameObject;
					temp.transform.SetParent(content.transform);
					// Placing the copy as the last sibling makes it draw over the popup's other
					// children.
					temp.transform.SetAsLastSibling();

					RectTransform rectTemp = temp.GetComponent<RectTransform>();
					rectTemp.transform.localScale = Vector3.one;
					// With anchors and pivot at zero, decorPosition becomes the offset from the
					// parent's bottom-left corner to the decoration's bottom-left corner.
					rectTemp.anchorMin = Vector2.zero;
					rectTemp.anchorMax = Vector2.zero;
					rectTemp.pivot = Vector2.zero;
					rectTemp.anchoredPosition = decorPosition;
				}
			}
		}
	}
}
