/*
 * Runs a modal popup. Its button handlers are gated by InputController.canInput; each locks input
 * for half a second, plays a tap sound and schedules OnClose, which has StackManager handle a back
 * press. Enabling the popup pauses gameplay. Disabling it unpauses gameplay unless the screen now
 * on top is a shop, rescue or power-purchase screen, and a popup named WrongPower also gives back
 * one swap power.
 */
using System.Collections;
using System.Collections.Generic;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

public class CommonPopup : MonoBehaviour 
{
	public Text txtTitle,txtContent;
	public Button btnPositive,btnNegative;
	public Button btnClose;
	/// <summary>
	/// After a one-second wait, sets the anchored position to x 0, y 0 and z -600.
	/// </summary>
	IEnumerator Start()
	{
		yield return new WaitForSeconds(1);
		transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0f,0f, -600.0f);
	}

	/// <summary>
	/// The handlers differ only in their button sound type, and OnCloseWorngPower also in its 0.2 s
	/// close delay.
	/// </summary>
	public void OnClosePressed(Transform clickedButton)
	{
		if (InputController.canInput) 
		{
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
			Singleton<UIAudioController>.Instance.OnButtonTap (clickedButton, ButtonTypes.close_button, true);
			Invoke("OnClose",0.5f);
		}
	}

	public void OnPositionPressed(Button clickedButton)
	{
		if (InputController.canInput) 
		{
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
			Singleton<UIAudioController>.Instance.OnButtonTap (clickedButton, ButtonTypes.green_button_type_2, true);
			Invoke("OnClose",0.5f);
		}
	}

	public void OnNegativePressed(Button clickedButton)
	{
		if (InputController.canInput) 
		{
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
			Singleton<UIAudioController>.Instance.OnButtonTap (clickedButton, ButtonTypes.orange_button, true);
			Invoke("OnClose",0.5f);
		}
	}
	public void OnCloseWorngPower(Button clickedButton)
	{
		if (InputController.canInput) 
		{
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
			Singleton<UIAudioController>.Instance.OnButtonTap (clickedButton, ButtonTypes.close_button, true);
			Invoke("OnClose",0.2f);
		}
	}

	void UpdatePowerStatus(){
		StartCoroutine (PowerPanel.instance.SetCanvasForWrongPower (false));
		UserProfile.instance.SetPowerCount (PowerType.SWAP_BUTTON, UserProfile.instance.GetPowerCount (PowerType.SWAP_BUTTON) + 1, false);
		
		GamePlayUI.instance.setGamePowerTextCount (PowerType.SWAP_BUTTON);
	}
	void OnEnable()
	{
		if(GamePlayUI.instance)
		{
			GamePlayUI.instance.isGamePaused=true;
		}
	}
	
	void OnDisable()
	{
		// Matched by GameObject name, so renaming the WrongPower object stops the swap power from
		// being added back.
		if (transform.name == "WrongPower") 
		{
			UpdatePowerStatus ();
		}
		GameObject objStackScreen = StackManager.Instance.PeekScreen ();
		if(objStackScreen!=null && objStackScreen.name!="ShopScreen" 
			&& objStackScreen.name!="Rescue" 
			&& !objStackScreen.name.Contains("PowerPurchase") && objStackScreen.name!="SuperSaleShopScreen")
		{
			if(GamePlayUI.instance)
			{
				GamePlayUI.instance.isGamePaused=false;
			}
		}
		else if(objStackScreen==null && GamePlayUI.instance) 
		{
			// A null top screen also unpauses.
			GamePlayUI.instance.isGamePaused=false;
		}
	}

	/// <summary>
	/// Every button path ends here after its delay and pops the top screen through StackManager.
	/// </summary>
	void OnClose()
	{
		StackManager.Instance.OnBackButtonPressed (true);
	}
}
