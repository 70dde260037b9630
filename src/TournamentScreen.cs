/*
 * Shows the live tournament leaderboard. On enable it hides the bottom panel, locks input,
 * requests the user list and subscribes to two static controller events. A fetched user list
 * triggers FillData, and a failed data fetch pops the screen. OnDisable unsubscribes. FillData
 * ranks players the same way as the closed-tournament screen. It also keeps the local user's rank,
 * which decides whether the bottom panel shows.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

public class TournamentScreen : MonoBehaviour
{
    public Transform PlayerContainer;
    public Transform PlayerDetails;
    public Transform UserContainer;
    public List<Sprite> BadgeImages;
    public List<Sprite> GiftBoxImages;
    public GameObject BottomPanel;
    public GameObject txtLoading;
    public RectTransform DragContent;
    private List<GameObject> lstObjects = new List<GameObject>();

    private void FillData()
    {
        // Stays 0 when the local user is not in the list, which later counts as a rank under 6.
        int currentPlayerRank = 0;
        txtLoading.SetActive(false);

        foreach (GameObject g in lstObjects)
            Destroy(g);
        lstObjects.Clear();

        if (Singleton<TournamentController>.Instance.lstTournamentPlayersDetails != null && Singleton<TournamentController>.Instance.lstTournamentPlayersDetails.Count > 0)
        {
            int currentPlayer = 1;
            int rankCounter = 0;
            // Unlike the closed screen, a single entry goes through the same loop as a full list.
            if (Singleton<TournamentController>.Instance.lstTournamentPlayersDetails.Count > 0)
            {

                // The ranking only advances one distinct score at a time, so entries with equal
                // scores must be adjacent. For example, scores 90, 80, 80 give ranks 1, 2, 2.
                List<int> rankList = Singleton<TournamentController>.Instance.lstTournamentPlayersDetails.Select(f => f.Score).Distinct().ToList();

                for (int i = 0; i < Singleton<TournamentController>.Instance.lstTournamentPlayersDetails.Count; i++)
                {
                    Transform tempContainer;
                    TournamentPlayersDetails tempPlayer = Singleton<TournamentController>.Instance.lstTournamentPlayersDetails[i];
                    // A tie keeps the previous rank, and a new score takes position i+1.
                    if (rankList[rankCounter] == Singleton<TournamentController>.Instance.lstTournamentPlayersDetails[i].Score)
                    {
                        currentPlayer = currentPlayer;
                    }
                    else
                    {
                        rankCounter++;
                        currentPlayer = i + 1;
                    }
                    if (tempPlayer.Unique_Id != UserProfile.uniqueId)
                    {
                        tempContainer = (Instantiate(UserContainer.gameObject) as GameObject).transform;
                        // Only cloned rows are tracked, so they are destroyed on the next fill
                        // while PlayerContainer is reused.
                        lstObjects.Add(tempContainer.gameObject);
                        tempContainer.SetParent(UserContainer.parent);
                        tempContainer.localScale = Vector3.one;
                        tempContainer.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                    }
                    else
                    {
                        tempContainer = PlayerContainer;
                        if ((currentPlayer) < 4)
                        {
                            PlayerDetails.Find("badge-" + (currentPlayer)).gameObject.SetActive(true);
                            PlayerDetails.Find("badge-" + (currentPlayer) + "/txt-badge").GetComponent<Text>().text = (currentPlayer).ToString();
                        }
                        else
                        {
                            PlayerDetails.Find("badge-" + 4).gameObject.SetActive(true);
                            PlayerDetails.Find("badge-4/txt-badge").GetComponent<Text>().text = (currentPlayer).ToString();
                        }
                        currentPlayerRank = currentPlayer;
                        // The details gift box follows the same rule as rows: the own sprite for
                        // ranks 1 to 3, the last sprite for 4 to 10, and hidden from 11.
                        if ((currentPlayer) < 4)
                        {
                            PlayerDetails.Find("img-frame").GetComponent<Image>().sprite = GiftBoxImages[(currentPlayer) - 1];
                            PlayerDetails.Find("img-frame").GetComponent<Image>().SetNativeSize();
                        }
                        else if (currentPlayer < 11)
                        {
                            PlayerDetails.Find("img-frame").GetComponent<Image>().sprite = GiftBoxImages[GiftBoxImages.Count - 1];
                            PlayerDetails.Find("img-frame").GetComponent<Image>().SetNativeSize();
                        }
                        else
                        {
                            PlayerDetails.Find("img-frame").gameObject.SetActive(false);
                        }
                        // The details panel shows the controller's total score rather than this
                        // entry's score.
                        PlayerDetails.Find("reward-panel/txt-reward").GetComponent<Text>().text = Singleton<TournamentController>.Instance.TournamentTotalScore.ToString();
                        tempContainer.SetAsLastSibling();
                    }
                    tempContainer.gameObject.SetActive(true);
                    if ((currentPlayer) < 4)
                    {
                        tempContainer.Find("badge-" + (currentPlayer)).gameObject.SetActive(true);
                        tempContainer.Find("badge-" + (currentPlayer) + "/txt-badge").GetComponent<Text>().text = (currentPlayer).ToString();
                        tempContainer.Find("img-frame").GetComponent<Image>().sprite = GiftBoxImages[(currentPlayer) - 1];
                        tempContainer.Find("img-frame").GetComponent<Image>().SetNativeSize();
                    }
                    else
                    {
                        tempContainer.Find("badge-" + 4).gameObject.SetActive(true);
                        tempContainer.Find("badge-4/txt-badge").GetComponent<Text>().text = (currentPlayer).ToString();
                        if (currentPlayer < 11)
                        {
                            tempContainer.Find("img-frame").GetComponent<Image>().sprite = GiftBoxImages[GiftBoxImages.Count - 1];
                            tempContainer.Find("img-frame").GetComponent<Image>().SetNativeSize();
                        }
                        else
                        {
                            tempContainer.Find("img-frame").gameObject.SetActive(false);
                        }
                    }
                    tempContainer.Find("txt-name").GetComponent<Text>().text = tempPlayer.Name;
                    tempContainer.Find("reward-panel/txt-reward").GetComponent<Text>().text = tempPlayer.Score.ToString();
                }
            }
        }

        // With the local rank under 6, for example 3 or the unset 0, the bottom panel is hidden
        // and the scroll content grows by 100. The growth starts from the current sizeDelta, so
        // each fill taking this path adds another 100.
        if(currentPlayerRank < 6)
        {
            BottomPanel.SetActive(false);
            Vector2 initialSize = DragContent.sizeDelta;
            DragContent.sizeDelta = new Vector2(initialSize.x, initialSize.y + 100);
        }
        else
        {
            BottomPanel.SetActive(true);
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

    void OnEnable()
    {
        BottomPanel.SetActive(false);
        Singleton<InputController>.Instance.DisableInputForDelay(1f);
        // The handlers are added after the request is sent. They are removed in OnDisable so a
        // closed screen no longer refills from the static events.
        Singleton<TournamentController>.Instance.GetUsersList();
        TournamentController.OnTournamentUserListFetched += TournamentController_OnTournamentUserListFetched;
        TournamentController.OnTournamentDataFetched += TournamentController_OnTournamentDataFetched;
    }

    /// <summary>
    /// A false result closes the screen through the UI stack.
    /// </summary>
    private void TournamentController_OnTournamentDataFetched(bool obj)
    {
        if(!obj)
            Singleton<StackManager>.Instance.OnBackButtonPressed(true);
    }

    void TournamentController_OnTournamentUserListFetched()
    {
        FillData();
    }

    void OnDisable()
    {
        TournamentController.OnTournamentUserListFetched -= TournamentController_OnTournamentUserListFetched;
        TournamentController.OnTournamentDataFetched -= TournamentController_OnTournamentDataFetched;
    }
}
