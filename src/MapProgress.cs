/*
 * Draws an episode map screen: it clones extra episode maps at runtime, shows each episode's star
 * total, and places markers for the player and for friends along each map's spline path. OnEnable
 * drives the setup: it first makes sure a "map-N" child exists for every episode, then fills in
 * star counts, then starts a coroutine that fills the path and places the player's marker. Friend
 * markers are rebuilt whenever the friends-level event fires, and once more one second after
 * enabling. Map taps and the close button go through the input gate and then call the parent
 * RightSide_Panel.
 */
using System.Collections;
using System.Collections.Generic;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;


public class MapProgress : MonoBehaviour
{
    /// <summary>
    /// MapContainer holds the "map-N" episode objects; the two level transforms are templates that
    /// get cloned, blue for the player and orange for friends.
    /// </summary>
    public Transform MapContainer, maplevel_blue, maplevel_orange;
    /// <summary>
    /// Friend markers made by the friends-level handler, kept so the next call can destroy them
    /// before drawing new ones.
    /// </summary>
    private List<GameObject> lstDisplayedObjects = new List<GameObject>();
    /// <summary>
    /// The one player marker in the scene; SetMapForCurentUser destroys the old one before making a
    /// new one.
    /// </summary>
    private GameObject playerMarker;

    /// <summary>
    /// Only for runtime. If new map obejct required then create. It is not hardcoded.
    /// Need to upgrade for new episode. One model 30 level episode is created runtime.
    /// </summary>
    private void PrepareRuntimeEpisodeContent()
    {
        int totalEpisode = (int)UserProfile.TotalLevels / UserProfile.EpisodeTotalLevels;
        // The container is taken to hold one child that is not a map, so childCount - 1 is the
        // number of existing maps.
        int remaining = totalEpisode - (MapContainer.childCount - 1);
        if (remaining > 0)
        {
            // Creates only the missing episodes at the end. Example: 450 total levels at 30 per
            // episode gives 15 episodes; with 11 children (10 maps) remaining is 5, so episodes 11
            // to 15 are created.
            for (int i = totalEpisode - remaining + 1; i <= totalEpisode; i++)
            {
                CreateEpisodeContent(i);
            }
        }
    }

    private void CreateEpisodeContent(int episodeNumber)
    {
        bool isRuntimeContent = false;
        int modelNumber = 0;
        // Episodes above 10 reuse one of the ten predefined maps in a cycle: 11 uses map-1, 17
        // uses map-7, and 20 gives 0, which is turned into 10.
        if (episodeNumber > 10) //10: Predefined episode
        {
            isRuntimeContent = true;
            modelNumber = episodeNumber % 10;
            if (modelNumber == 0)
            {
                modelNumber = 10;
            }
        }

        GameObject mapPrefab = MapContainer.Find("map-" + modelNumber).gameObject;
        GameObject clone = Instantiate(mapPrefab) as GameObject;
        clone.transform.SetParent(MapContainer);
        clone.transform.localScale = Vector3.one;
        clone.name = "map-" + episodeNumber;
        // Setting the clone as first sibling puts each new episode before the older children in
        // the container's order.
        clone.transform.SetAsFirstSibling();

        // First level number of the episode; with 30 levels per episode, episode 11 starts at
        // level 301.
        int startLevNumber = ((episodeNumber - 1) * UserProfile.EpisodeTotalLevels) + 1;

        clone.transform.Find("img-map-path/Text").GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-338, 88, 0);
        Transform targetObject = clone.transform.Find("img-map-path/Text");
        if(targetObject != null)
        {
            targetObject.GetComponent<Text>().text = (startLevNumber).ToString();
        }

        // Hides the clone's img-line if it is active.
        if (clone.transform.Find("img-map-path/img-line").gameObject.activeSelf)
        {
            clone.transform.Find("img-map-path/img-line").gameObject.SetActive(false);
        }

    }

    void OnEnable()
    {
        // Must run before the loop below, which calls Find for every "map-i" up to totalEpisode
        // and would fail on a missing map.
        PrepareRuntimeEpisodeContent();
        DataBaseManager.OnFriendsLastUnlockedLevelFetched += HandleOnFriendsLastUnlockedLevelFetched;
        // Also calls the handler after one second, so friend markers are drawn even if the event
        // does not fire. Invoke finds the method by name, so renaming it would silently stop this
        // call.
        Invoke("HandleOnFriendsLastUnlockedLevelFetched", 1.0f);

        int totalEpisode = (int)UserProfile.TotalLevels / UserProfile.EpisodeTotalLevels;
        GameObject g;
        if(UserProfile.LevelDetails != null && UserProfile.LevelDetails.Count > 0)
        {
            for (int i = 1; i <= totalEpisode; i++)
            {
                g = MapContainer.Find("map-" + i).gameObject;

                Transform tObject = g.transform.Find("img-map-path");
                // startLevel works out to (i - 1) * E + 1 and endLevel to i * E; with E = 30 and i
                // = 2 that is levels 31 to 60.
                int startLevel = (i * UserProfile.EpisodeTotalLevels) - (UserProfile.EpisodeTotalLevels - 1) ;
                int endLevel = (i * UserProfile.EpisodeTotalLevels) - (UserProfile.EpisodeTotalLevels - 1) +
                    (UserProfile.EpisodeTotalLevels - 1);

                int totalEarnedStars = 0;
                totalEarnedStars = UserProfile.LevelDetails.FindAll(o =>
                o.LevelNo >= startLevel && o.LevelNo <= endLevel).ToList().Sum(o => o.LevelStar);


                // Shows earned stars against a maximum of three per level, e.g. "45/90" for a
                // 30-level episode.
                MapContainer.Find("map-" + i.ToString() + "/map/star/Text").GetComponent<Text>().text = totalEarnedStars + "/" +
                    (UserProfile.EpisodeTotalLevels * 3).ToString();

                // The map name text is shown only when the locale is "EN" and hidden for any other
                // language.
                if(LocaleManager.Instance.currentLocale.languageLocale != "EN")
                {
                    g.transform.Find("map/txt-mapname").gameObject.SetActive(false);
                }
                else
                    g.transform.Find("map/txt-mapname").gameObject.SetActive(true);
            }
        }


        StartCoroutine(SetMapForCurentUser());
    }

    public void onMapButtonPressed(Transform map)
    {
        // Gets the episode number from the button's name, so "map-7" gives 7.
        int mapNumber = map.name.Replace("map-", string.Empty).ToString().TryParseInt(0);

        if (InputController.canInput)
        {
            // Blocks more input for 1.5 seconds so repeated taps do not switch maps twice.
            InputController.Instance.DisableInputForDelay(1.5f);
            if (AudioManager.isSoundEnabled)
                UIAudioController.Instance.transform.audioSource().Play();
            transform.parent.GetComponent<RightSide_Panel>().onChangeMap(mapNumber);
        }
    }

    void OnDisable()
    {
        DataBaseManager.OnFriendsLastUnlockedLevelFetched -= HandleOnFriendsLastUnlockedLevelFetched;
    }

    private void HandleOnFriendsLastUnlockedLevelFetched()
    {
        // Clears the markers from the previous call before drawing new ones.
        foreach (GameObject eachObj in lstDisplayedObjects)
            Destroy(eachObj);
        lstDisplayedObjects.Clear();

        if (FacebookManager.Instance.isUserLoggedIn() && FacebookManager.Instance.lstPlayingFriendsData.Count > 0)
        {
            List<PlayingFriendsData> lstFriendDataList = new List<PlayingFriendsData>();
            // Friends past the last level are dropped; the loop below also leaves out the player's
            // own entry, which gets the blue marker instead.
            List<PlayingFriendsData> lstTempFbFriendsDataList = FacebookManager.Instance.lstPlayingFriendsData.FindAll(f => f.LastUnlockedLevel <= UserProfile.TotalLevels);
            lstFriendDataList.Clear();

            foreach (PlayingFriendsData tFd in lstTempFbFriendsDataList)
            {
                if (tFd.id != FacebookManager.Instance.MeId)
                    lstFriendDataList.Add(new PlayingFriendsData(tFd.id, tFd.name, tFd.LastUnlockedLevel));
            }

            if (lstFriendDataList.Count > 0)
            {
                // Sorting by level puts friends on the same level next to each other, so the loop
                // makes one marker per distinct level. Since lastfbCreatedLev starts at 0, entries
                // at level 0 get no marker.
                lstFriendDataList = lstFriendDataList.OrderBy(data => data.LastUnlockedLevel).ToList();
                GameObject g;
                int lastfbCreatedLev = 0;
                foreach (PlayingFriendsData mlist in lstFriendDataList)
                {
                    if (lastfbCreatedLev != mlist.LastUnlockedLevel)
                    {
                        lastfbCreatedLev = mlist.LastUnlockedLevel;
                        // Counts the friends sharing this level, used below to name the marker and
                        // to show a stacked frame.
                        int similarLevelImgCount = lstFriendDataList.FindAll(data => data.LastUnlockedLevel == mlist.LastUnlockedLevel).Count;
                        g = SetMapForLevel(lastfbCreatedLev);
                        if (g != null)
                        {
                            // Kept inactive while its picture and name are set, then turned on at
                            // the end.
                            g.gameObject.SetActive(false);

                            int meIndex = lstFriendDataList.FindIndex(data => data.id == FacebookManager.Instance.MeId);

                            int meLatestLevel = 0;
                            if (meIndex > -1)
                                meLatestLevel = lstFriendDataList[meIndex].LastUnlockedLevel;

                            if (meLatestLevel == lastfbCreatedLev)
                            {
                                if (lstFriendDataList[meIndex].isImageDownloaded)
                                {
                                    g.transform.Find("image").GetComponent<Image>().sprite = lstFriendDataList[meIndex].sprite;
                                    g.transform.Find("frame/image").gameObject.SetActive(false);
                                }
                                else
                                {
                                    g.transform.Find("image").gameObject.AddComponent<FacebookImageUpdator>().Fb_Id = lstFriendDataList[meIndex].id;
                                    g.transform.Find("image").GetComponent<FacebookImageUpdator>().isMapProgress = true;
                                }

                            }
                            else
                            {

                                // The marker shows the first friend to reach this level in sorted
                                // order. A sprite that is already downloaded is used at once and
                                // the frame's placeholder image is hidden; otherwise a
                                // FacebookImageUpdator is attached with the friend's id to load
                                // the picture.
                                if (mlist.isImageDownloaded)
                                {
                                    g.transform.Find("image").GetComponent<Image>().sprite = mlist.sprite;
                                    g.transform.Find("frame/image").gameObject.SetActive(false);
                                }
                                else
                                {
                                    g.transform.Find("image").gameObject.AddComponent<FacebookImageUpdator>().Fb_Id = mlist.id;
                                    g.transform.Find("image").GetComponent<FacebookImageUpdator>().isMapProgress = true;
                                }
                            }

                            // Example: three friends on level 42 give the name "FBLevelFRImg_3_42"
                            // and turn on frame_back; a single friend gives "FBLevelFRImg_1_42".
                            if (similarLevelImgCount > 1)
                            {
                                g.name = "FBLevelFRImg_" + similarLevelImgCount + "_" + lastfbCreatedLev;
                                g.transform.Find("frame_back").gameObject.SetActive(true);
                            }
                            else
                            {
                                g.name = "FBLevelFRImg_1_" + lastfbCreatedLev;
                            }
                            g.gameObject.SetActive(true);
                            lstDisplayedObjects.Add(g);
                            g = null;
                        }
                    }
                }
            }
        }
    }

    IEnumerator SetMapForCurentUser()
    {
        int levelNumber = UserProfile.LastUnlokedLevel;
        // Episodes here are 30 levels wide; level 45 gives Ceil(1.5) = episode 2.
        int EpisodeNumber = Mathf.CeilToInt(levelNumber / 30.0f); //Episode starts from 1

        BezierSpline spline = null;
        GameObject Map_Obj = MapContainer.Find("map-" + EpisodeNumber).gameObject;
        if (Map_Obj != null)
        {
            spline = Map_Obj.transform.Find("img-map-path").GetComponent<BezierSpline>();
        }

        // Every episode before the current one has its path fully filled.
        for (int i = 1; i < EpisodeNumber; i++)
        {
            MapContainer.Find("map-" + i).Find("img-map-path/img-path/img-path-enable").GetComponent<Image>().fillAmount = 1.0f;
        }

        // The marker and the current episode's fill are set only after a two-second wait.
        yield return new WaitForSeconds(2.0f);

        if (spline != null)
        {
            int extraLevels = (EpisodeNumber - 1) * UserProfile.EpisodeTotalLevels;
            int currentPos = levelNumber - extraLevels;

            // This reduces to currentPos / 30. Example: level 45 in episode 2 gives currentPos 15
            // and lerpValue 0.5, the middle of the spline; the episode's last level gives 1.0.
            float lerpValue = currentPos * 100 / 30f / 100.0f;
            Vector3 position = spline.GetPoint(lerpValue);

            // Only x and z come from the curve; y is taken from the straight line between the
            // spline's two ends at the same fraction.
            position.y = Vector3.Lerp(spline.GetPoint(0f), spline.GetPoint(1f), lerpValue).y;

            MapContainer.Find("map-" + EpisodeNumber).Find("img-map-path/img-path/img-path-enable").GetComponent<Image>().fillAmount = lerpValue;

            if (playerMarker != null)
                Destroy(playerMarker);
            GameObject obj = Instantiate(maplevel_blue.gameObject) as GameObject;
            playerMarker = obj;
            obj.transform.SetParent(maplevel_blue.transform.parent);
            obj.transform.localScale = Vector3.one;
            obj.transform.position = position;
            obj.gameObject.SetActive(true);

            if (UserProfile.instance.isInternetAvailable() && FacebookManager.Instance.isUserLoggedIn())
            {
                // Looks up the player in the full friends list, where the player's own entry is
                // not filtered out.
                int meIndex = FacebookManager.Instance.lstPlayingFriendsData.FindIndex(data => data.id == FacebookManager.Instance.MeId);
                if (meIndex > -1)
                {
                    if (FacebookManager.Instance.lstPlayingFriendsData[meIndex].isImageDownloaded)
                    {
                        obj.transform.Find("image").GetComponent<Image>().sprite = FacebookManager.Instance.lstPlayingFriendsData[meIndex].sprite;
                        obj.transform.Find("frame/image").gameObject.SetActive(false);
                    }
                    else
                    {
                        // Without a downloaded sprite, a FacebookImageUpdator is attached with the
                        // player's id to load the picture.
                        var image = obj.transform.Find("image");
                        image.gameObject.AddComponent<FacebookImageUpdator>().Fb_Id = FacebookManager.Instance.lstPlayingFriendsData[meIndex].id;
                        image.GetComponent<FacebookImageUpdator>().isMapProgress = true;
                    }
                }
            }
        }
    }

    private GameObject SetMapForLevel(int levelNumber)
    {
        // Same math as the player marker: level 42 gives episode 2, actLevelNumber 12, and
        // lerpValue 0.4.
        int EpisodeNumber = Mathf.CeilToInt(levelNumber / 30.0f); //Episode starts from 1
        int actLevelNumber = (EpisodeNumber - 1) * 30;
        actLevelNumber = levelNumber - actLevelNumber;

        BezierSpline spline = null;
        GameObject Map_Obj = MapContainer.Find("map-" + EpisodeNumber).gameObject;
        if (Map_Obj != null)
        {
            spline = Map_Obj.transform.Find("img-map-path").GetComponent<BezierSpline>();
        }

        if (spline != null)
        {
            // Unlike the player marker, y stays on the curve itself here.
            float lerpValue = actLevelNumber * 100 / 30f / 100.0f;
            Vector3 position = spline.GetPoint(lerpValue);

            GameObject obj = Instantiate(maplevel_orange.gameObject) as GameObject;
            obj.transform.SetParent(maplevel_orange.transform.parent);
            obj.transform.localScale = Vector3.one;
            obj.gameObject.SetActive(true);
            obj.transform.position = position;

            // Markers past the middle of the path are mirrored. Both images are flipped once more,
            // so they show the right way round under the mirrored parent.
            if (lerpValue > 0.5f)
            {
                obj.transform.localScale = new Vector3(-1, 1, 1);
                obj.transform.Find("frame/image").localScale = new Vector3(-1, 1, 1);
                obj.transform.Find("image").localScale = new Vector3(-1, 1, 1);
            }
            return obj;
        }
        // Returns null when the map has no spline; the caller then skips this level.
        return null;
    }

    public void OnCloseButtonPressed (Transform clickedButton)
	{
		if (InputController.canInput) {
			InputController.Instance.DisableInputForDelay (0.5f);
			UIAudioController.Instance.OnButtonTap (clickedButton, ButtonTypes.close_button, true);
			// OnClose runs after the same 0.5-second delay as the input block, leaving time for
			// the tap sound. It is called by name through Invoke.
			Invoke ("OnClose", 0.5f);
		}
	}

    void OnClose ()
	{
		// Passes false to the parent panel's close handler.
		transform.parent.GetComponent<RightSide_Panel> ().onClosePresses (false);
	}

}
