/*
 * Shows a popup that either sells a power for coins or, when isPowerPurchase is false, announces
 * an unlocked power with a rabbit and cat whistle animation. Start picks the price, the number of
 * powers granted and the visible content block from Power_Id. OnBuy then checks the coin balance
 * and either grants the powers and closes, or sends the player to the coin shop and destroys the
 * popup. While enabled, the component listens for a server coin fetch, which reaches OnBuy through
 * OnUserGoldReceived. In purchase mode it pauses gameplay shortly after opening and unpauses it
 * when disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using Spine.Unity;
using System.Collections;
using LannoLin.Controllers;

public class PowerPurchase : MonoBehaviour {

public Transform PowerContainer;
public Text CoinTex  ;

public Text Title ;
public int Power_Id;

public Transform Cat;
public Transform Rabbit;
/// <summary>
/// These are assigned in Start only in unlock mode, and setWhistleAnimation needs both of them.
/// </summary>
SkeletonAnimation CatAnimation ; 
SkeletonAnimation RabbitAnimation;

public AudioClip rabbitWhistleSound;
public bool isPowerPurchase = true;

/// <summary>
/// These defaults apply when Power_Id is outside 1 to 12; otherwise Start replaces them per power.
/// </summary>
int coinsToPurcahse = 50;
int PowerCountToAdd = 3;

/// <summary>
/// Only StartThresholdTimerForDeductCoins reads this state, and it acts only while the state equals
/// Updating.
/// </summary>
DataBaseManager.RequestStages lastRequestStage = DataBaseManager.RequestStages.NotDefined;

void OnEnable(){
    // The unsubscribe in OnDisable matches this, so a coin fetch reaches this popup only while it
    // is enabled.
    DataBaseManager.OnUserCoinDetailFetched += OnUserGoldReceived;

    // The pause is applied 0.25 seconds after enabling, and OnDisable clears it again.
    Invoke("DisableGamePlayTouch", 0.25f);

    if (!isPowerPurchase && AudioManager.isSoundEnabled) {
        transform.audioSource().Play();
    }
}

/// <summary>
/// Pauses only in purchase mode and only when a GamePlayUI instance exists, so the popup still
/// works outside gameplay.
/// </summary>
void DisableGamePlayTouch()
{
    if(isPowerPurchase)
    if(GamePlayUI.instance)
        GamePlayUI.instance.isGamePaused = true;
}


void Start () {

    // A Power_Id of 0 skips both the price table and the title. Example: Power_Id 7 sets the price
    // to 150 coins, grants 1 power instead of 3, and shows Content_07. An id not listed keeps the
    // 50-coin, 3-power defaults.
    if(Power_Id != 0){
        switch(Power_Id){
            case 1 :
                coinsToPurcahse = 42;
                PowerContainer.Find("Content_01").gameObject.SetActive(true);
                break;
            case 2 :
                coinsToPurcahse = 30;
                PowerContainer.Find("Content_02").gameObject.SetActive(true);
                break;
            case 3 :
                coinsToPurcahse = 50;
                PowerContainer.Find("Content_03").gameObject.SetActive(true);
                break;
            case 4 :
                coinsToPurcahse = 44;
                PowerContainer.Find("Content_04").gameObject.SetActive(true);
                break;
            case 5 :
                coinsToPurcahse = 44;
                PowerContainer.Find("Content_05").gameObject.SetActive(true);
                break;
            case 6 :
                coinsToPurcahse = 36;
                PowerContainer.Find("Content_06").gameObject.SetActive(true);
                break;
            case 7 :
                coinsToPurcahse = 150;
                PowerCountToAdd = 1;
                PowerContainer.Find("Content_07").gameObject.SetActive(true);
                break;
            case 8 :
                coinsToPurcahse = 25;
                PowerContainer.Find("Content_08").gameObject.SetActive(true);
                break;
            case 9 :
                coinsToPurcahse = 120;
                PowerCountToAdd = 1;
                PowerContainer.Find("Content_09").gameObject.SetActive(true);
                break;
            case 10 :
                coinsToPurcahse = 30;
                PowerContainer.Find("Content_10").gameObject.SetActive(true);
                break;
            case 11 :
                coinsToPurcahse = 180;
                PowerCountToAdd = 1;
                PowerContainer.Find("Content_11").gameObject.SetActive(true);
                break;
            case 12 :
                coinsToPurcahse = 220;
                PowerCountToAdd = 1;
                PowerContainer.Find("Content_12").gameObject.SetActive(true);
                break;

        }
        // The text id is the prefix followed by the number, for example txt_pwrUnlockedTitle7.
        if(isPowerPurchase){
            Title.setTextWithID("txt_pwrPurchseTitle"+Power_Id);
        }else{
            Title.setTextWithID("txt_pwrUnlockedTitle"+Power_Id);
        }
    }

    if(!isPowerPurchase){
        CatAnimation = Cat.GetComponent<SkeletonAnimation>() ; 
        RabbitAnimation = Rabbit.GetComponent<SkeletonAnimation>() ; 

        // Passing true makes the coroutine wait 1.5 seconds before the first animation.
        StartCoroutine("setWhistleAnimation",true) ; 
    }
}

// -----------poweruplive-------------
IEnumerator setWhistleAnimation(bool calledFromLaunch){
    // The rabbit whistles first and the cat follows 0.3 seconds later, together with the whistle
    // sound. Clearing the tracks first stops whatever was playing on track 0.
    yield return new WaitForSeconds(calledFromLaunch ? 1.5f : 0);
    RabbitAnimation.state.ClearTracks();
    RabbitAnimation.state.SetAnimation(0,"Rabbit_Reward_Whistle",false);
    yield return new WaitForSeconds(0.3f);
    CatAnimation.state.ClearTracks();
    CatAnimation.state.SetAnimation(0,"Cat_Reward_Whistle",false);
    transform.audio_playOneShot(rabbitWhistleSound);
}

void OnDestroy(){
}

/// <summary>
/// Goes straight to OnBuy, with no tap sound or delay; on a successful purchase OnBuy locks input
/// itself.
/// </summary>
public void OnBuyButtonClick(Button clickedButton)
{
    if(InputController.canInput){
            OnBuy();
        }
}

public void OnGreatClick(Button clickedButton)
{
    if(InputController.canInput){
        Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
        Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton,ButtonTypes.Green_button_type_1);
        Invoke("OnClose",0.5f);
    }
}

/// <summary>
/// With server sync on, a timeout is armed before the request, so StartThresholdTimer shows a
/// network error if no coin data arrives in time. A reply goes to OnUserGoldReceived, which cancels
/// that timeout. A full profile fetch is made when no sync has happened yet; otherwise only the
/// coin balance is fetched. Without sync, buying proceeds only if allowToUseCoinDirectly is set.
/// </summary>
void CheckGoldOnServer()
{
    if(Constants.AWSSync)
    {
        CancelInvoke("StartThresholdTimer");
        Invoke("StartThresholdTimer", UserProfile.DefaultThresoldTime);
        Singleton<DataBaseManager>.Instance.EnableCommonSync();
        if(!Singleton<DataBaseManager>.Instance.isSyncBefore){
            Singleton<DataBaseManager>.Instance.GetUserProfileData(UserProfile.uniqueId);
        }else{
            Singleton<DataBaseManager>.Instance.GetUserCoin();
        }
    }
    else if(UserProfile.allowToUseCoinDirectly)
    {
        OnUserGoldReceived(true);
    }
}

/// <summary>
/// The isReceived flag is not read: any notification stops the sync, cancels the pending timeout
/// and retries the purchase.
/// </summary>
void OnUserGoldReceived(bool isReceived)
{
    Singleton<DataBaseManager>.Instance.DisableCommonSync();
    CancelInvoke("StartThresholdTimer");
    OnBuy();
}

void StartThresholdTimer()
{
    Singleton<DataBaseManager>.Instance.DisableCommonSync();
    Singleton<StackManager>.Instance.ShowMessage("txt_error","msg_internet");
}

/// <summary>
/// Rolls back a deduction still marked Updating. The state becomes Cancelled so a second call does
/// nothing, the price is returned to the balance, and a network error is shown.
/// </summary>
void StartThresholdTimerForDeductCoins()
{
    if(lastRequestStage == DataBaseManager.RequestStages.Updating){
        lastRequestStage = DataBaseManager.RequestStages.Cancelled;
        UserProfile.AddCoins(coinsToPurcahse);
        UserProfile.UpdateCoinBalance();
        Singleton<DataBaseManager>.Instance.DisableCommonSync();
        Singleton<StackManager>.Instance.ShowMessage("txt_error","msg_internet");
    }
}

void OnBuy()
{   
    // Example: with 50 coins and Power_Id 2 (30 coins, 3 powers), the balance drops to 20 and the
    // stored count rises by 3.
    if(UserProfile.CoinBalance >= coinsToPurcahse ){

        Singleton<InputController>.Instance.DisableInputForDelay(0.5f);

        UserProfile.DeductCoins(coinsToPurcahse);
        UserProfile.UpdateCoinBalance();
        UserProfile.instance.SetPowerCount(Power_Id,UserProfile.instance.GetPowerCount(Power_Id) + PowerCountToAdd );

        // Refreshes an open BoostScreen so it shows the new count.
        if(GameObject.Find("BoostScreen") != null)
        GameObject.Find("BoostScreen").transform.GetComponent<BoostScreen>().UpdatePowerData();

        Invoke("OnClose",0.3f);

    }else{
        // With too few coins, the power key is stored in PlayerPrefs and also passed to the coin
        // shop, and then this popup is popped from the stack and destroyed.
        PlayerPrefs.SetString("PowerPurchasePowerId","powerPurchase"+Power_Id);
        Singleton<StackManager>.Instance.PopScreeen();
        Singleton<StackManager>.Instance.OpenCoinShopScreen_old("powerPurchase"+Power_Id);
        Destroy(gameObject);
    }
}   




public void OnCloseClick(Transform clickedButton)
{
    if(InputController.canInput){
        Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
        Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton,ButtonTypes.close_button);
        Invoke("OnClose",0.5f);
    }
}

void OnClose()
{
    Singleton<StackManager>.Instance.OnBackButtonPressed(true);
}

/// <summary>
/// Runs in both modes. The BoostScreen refresh is limited to purchase mode, but the gameplay pause
/// is always cleared.
/// </summary>
void OnDisable(){
    if(isPowerPurchase)
    if(GameObject.Find("BoostScreen") != null)
    GameObject.Find("BoostScreen").transform.GetComponent<BoostScreen>().UpdatePowerData();

    if(GamePlayUI.instance != null)
    GamePlayUI.instance.isGamePaused = false;

    DataBaseManager.OnUserCoinDetailFetched -= OnUserGoldReceived;
}
}
