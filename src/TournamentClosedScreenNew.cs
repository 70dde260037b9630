/*
 * Builds a closed tournament's final leaderboard each time the panel is enabled, from
 * TournamentController.lstTournamentPlayersDetails. FillData first destroys the rows cloned on the
 * previous fill. With several entries it walks the list and gives players who share a score the
 * same rank. It clones the UserContainer template for other players and reuses PlayerContainer and
 * PlayerDetails for the local user. The rank picks the badge and the gift-box sprite. With a
 * single entry, only the local user is shown at rank 1, with their Facebook picture when logged
 * in. Disabling the panel resets the controller's tournament data.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

public class TournamentClosedScreenNew : MonoBehaviour
{
    public Transform PlayerContainer;
    public Transform PlayerDetails;
    public Transform UserContainer;
    public List<Sprite> BadgeImages;
    public List<Sprite> GiftBoxImages;

    private List<GameObject> lstObjects = new List<GameObject>();
    public Text txtLoading;

    private void FillData()
    {
        // The loading text joins two localized strings with a single space.
        txtLoading.text = Singleton<LocaleManager>.Instance.GetTextFromID("txt_tournament_closed") +" "+ Singleton<LocaleManager>.Instance.GetTextFromID("txtGiftEventClose2");

        // Only cloned rows are tracked in lstObjects, so PlayerContainer survives a refill while
        // the other rows are rebuilt rather than duplicated.
        foreach (GameObject obj in lstObjects)
        {
            Destroy(obj);
        }
        lstObjects.Clear();

        if (Singleton<TournamentController>.Instance.lstTournamentPlayersDetails != null && Singleton<TournamentController>.Instance.lstTournamentPlayersDetails.Count > 0)
        {
            int currentPlayerRank = 1;
            int rankCounter = 0;
            if (Singleton<TournamentController>.Instance.lstTournamentPlayersDetails.Count > 1)
            {
                // rankList holds the distinct scores in list order. The loop steps through it one
                // score at a time, so the list must already be ordered with equal scores next to
                // each other.
                List<int> rankList = Singleton<TournamentController>.Instance.lstTournamentPlayersDetails.Select(f => f.Score).Distinct().ToList();

                for (int i = 0; i < Singleton<TournamentController>.Instance.lstTournamentPlayersDetails.Count; i++)
                {
                    Transform tempContainer;
                    TournamentPlayersDetails currentPlayer = Singleton<TournamentController>.Instance.lstTournamentPlayersDetails[i];
                    // Competition ranking: a score equal to the current distinct score keeps the
                    // previous rank, and a new score takes position i+1. Example: scores 50, 50,
                    // 40, 30 give ranks 1, 1, 3, 4.
                    if (rankList[rankCounter] == Singleton<TournamentController>.Instance.lstTournamentPlayersDetails[i].Score)
                    {
                        currentPlayerRank = currentPlayerRank;
                    }
                    else
                    {
                        rankCounter++;
                        currentPlayerRank = i + 1;
                    }
                    if (currentPlayer.Unique_Id != UserProfile.uniqueId)
                    {
                        // Instantiate without a parent followed by SetParent keeps world
                        // transforms, so scale and anchored position are reset to sit in the
                        // layout.
                        tempContainer = (Instantiate(UserContainer.gameObject) as GameObject).transform;
                        lstObjects.Add(tempContainer.gameObject);
                        tempContainer.SetParent(UserContainer.parent);
                        tempContainer.localScale = Vector3.one;
                        tempContainer.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                    }
                    else
                    {
                        tempContainer = PlayerContainer;
                        // Ranks 1 to 3 use badges "badge-1" to "badge-3". Any lower rank uses
                        // "badge-4" with the number written in, so rank 7 shows "7" on badge-4.
                        if (currentPlayerRank < 4)
                        {
                            PlayerDetails.Find("badge-" + (currentPlayerRank)).gameObject.SetActive(true);
                            PlayerDetails.Find("badge-" + (currentPlayerRank) + "/txt-badge").GetComponent<Text>().text = (currentPlayerRank).ToString();

                        }
                        else
                        {
                            PlayerDetails.Find("badge-" + 4).gameObject.SetActive(true);
                            PlayerDetails.Find("badge-4/txt-badge").GetComponent<Text>().text = (currentPlayerRank).ToString();
                        }
                        // The local user's details panel shows the controller's
                        // TournamentTotalScore, not this entry's score.
                        PlayerDetails.Find("reward-panel/txt-reward").GetComponent<Text>().text = Singleton<TournamentController>.Instance.TournamentTotalScore.ToString();
                        // Moves the reused row after the siblings that exist at this point in the
                        // walk.
                        tempContainer.SetAsLastSibling();
                    }
                    tempContainer.gameObject.SetActive(true);

                    if (currentPlayerRank < 4)
                    {
                        tempContainer.Find("badge-" + (currentPlayerRank)).gameObject.SetActive(true);
                        tempContainer.Find("badge-" + (currentPlayerRank) + "/txt-badge").GetComponent<Text>().text = (currentPlayerRank).ToString();
                        // Gift-box sprites 0 to 2 go to ranks 1 to 3. Ranks 4 to 10 use the last
                        // sprite, so the list needs at least three sprites.
                        tempContainer.Find("img-frame").GetComponent<Image>().sprite = GiftBoxImages[(currentPlayerRank) - 1];
                        tempContainer.Find("img-frame").GetComponent<Image>().SetNativeSize();
                    }
                    else
                    {
                        tempContainer.Find("badge-" + 4).gameObject.SetActive(true);
                        tempContainer.Find("badge-4/txt-badge").GetComponent<Text>().text = (currentPlayerRank).ToString();

                        if (currentPlayerRank < 11)
                        {
                            tempContainer.Find("img-frame").GetComponent<Image>().sprite = GiftBoxImages[GiftBoxImages.Count - 1];
                            tempContainer.Find("img-frame").GetComponent<Image>().SetNativeSize();
                        }
                        else
                        {
                            // From rank 11 down, no gift box is shown.
                            tempContainer.Find("img-frame").gameObject.SetActive(false);
                        }
                    }

                    tempContainer.Find("txt-name").GetComponent<Text>().text = currentPlayer.Name;
                    tempContainer.Find("reward-panel/txt-reward").GetComponent<Text>().text = currentPlayer.Score.ToString();

                }

            }
            else
            {
                // currentPlayerRank is still 1 here, so the checks below resolve to badge-1 and
                // the first gift-box sprite.
                Transform tempContainer = PlayerContainer;

                if (Singleton<FacebookManager>.Instance.isUserLoggedIn())
                {
                    // Looks up the local user among playing friends by MeId. If the index is -1,
                    // the picture is left unchanged.
                    int id = Singleton<FacebookManager>.Instance.lstPlayingFriendsData.FindIndex(f => f.id == Singleton<FacebookManager>.Instance.MeId);

                    if (id > -1)
                    {
                        // An already downloaded sprite is used directly. Otherwise a
                        // FacebookImageUpdator is added to the image and given the user's id.
                        if (Singleton<FacebookManager>.Instance.lstPlayingFriendsData[id].isImageDownloaded)
                        {
                            PlayerDetails.Find("img-frame/user-img").GetComponent<Image>().sprite = Singleton<FacebookManager>.Instance.lstPlayingFriendsData[id].sprite;
                        }
                        else
                        {
                            PlayerDetails.Find("img-frame/user-img").gameObject.AddComponent<FacebookImageUpdator>().Fb_Id = Singleton<FacebookManager>.Instance.MeId;
                        }

                        PlayerDetails.Find("img-frame").GetComponent<Image>().enabled = true;
                        PlayerDetails.Find("img-frame/user-img").gameObject.SetActive(true);
                        PlayerDetails.Find("img-frame/default-img").gameObject.SetActive(false);        
                    }
                }

                // Writes the rank followed by a dot, for example "1.".
                PlayerDetails.Find("txt-userNumber").GetComponent<Text>().text = currentPlayerRank + ".";
                PlayerDetails.Find("reward-panel/txt-reward").GetComponent<Text>().text = Singleton<TournamentController>.Instance.TournamentTotalScore.ToString();
                tempContainer.SetAsLastSibling();

                tempContainer.gameObject.SetActive(true);
                if (currentPlayerRank < 11)
                {
                    if (currentPlayerRank < 4)
                    {
                        tempContainer.Find("badge-" + (currentPlayerRank)).gameObject.SetActive(true);
                        tempContainer.Find("badge-" + (currentPlayerRank) + "/txt-badge").GetComponent<Text>().text = (currentPlayerRank).ToString();
                        tempContainer.Find("img-frame").GetComponent<Image>().sprite = GiftBoxImages[(currentPlayerRank) - 1];
                        tempContainer.Find("img-frame").GetComponent<Image>().SetNativeSize();
                    }
                    else 
                    {
                        tempContainer.Find("badge-" + 4).gameObject.SetActive(true);
                        tempContainer.Find("badge-4/txt-badge").GetComponent<Text>().text = (currentPlayerRank).ToString();
                        tempContainer.Find("img-frame").GetComponent<Image>().sprite = GiftBoxImages[GiftBoxImages.Count - 1];
                        tempContainer.Find("img-frame").GetComponent<Image>().SetNativeSize();
                    }
                }
                else
                {
                    tempContainer.Find("badge-" + 4).gameObject.SetActive(true);
                    tempContainer.Find("badge-4/txt-badge").GetComponent<Text>().text = (currentPlayerRank).ToString();
                    tempContainer.Find("badge").GetComponent<Image>().sprite = BadgeImages[BadgeImages.Count - 1];
                    tempContainer.Find("img-frame").gameObject.SetActive(false);
                }
                tempContainer.Find("txt-name").GetComponent<Text>().text = UserProfile.UserName;
                // The row uses the profile's user name and the score of the only entry.
                tempContainer.Find("reward-panel/txt-reward").GetComponent<Text>().text = Singleton<TournamentController>.Instance.lstTournamentPlayersDetails[0].Score.ToString();

            }

        }
    }

    public void OnCloseButtonClick(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button, true);
            OnClose();
        }
    }
    private void OnClose()
    {
        Singleton<StackManager>.Instance.OnBackButtonPressed(true);
    }

    /// <summary>
    /// Fills at once from whatever data the controller holds, with input locked for a second.
    /// </summary>
    void OnEnable()
    {
        
        Singleton<InputController>.Instance.DisableInputForDelay(1f);
        FillData();
    }

    void TournamentController_OnTournamentUserListFetched()
    {
        DisableLoading();
        FillData();
    }

    void OnDisable()
    {
        Singleton<TournamentController>.Instance.ResetTournamentData();
    }

    void EnableLoading()
    {
 
        // Schedules DisableLoading after UserProfile.DefaultThresoldTime seconds.
        Invoke("DisableLoading", UserProfile.DefaultThresoldTime);
        
    }
    void DisableLoading()
    {
    }
}
