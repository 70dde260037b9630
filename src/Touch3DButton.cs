/*
 * Binds a button to the 3D-touch setting. When input is allowed, a tap toggles the setting through
 * AudioManager. The status-changed event swaps the button sprite to match, as the setup on enable
 * does.
 */
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

public class Touch3DButton : MonoBehaviour {

	public Button btn3dTouch;
	public Image btnTouchImage;
	public Sprite touch3dOnSprite, touch3dOffSprite;
	/// <summary>
	/// Kept in a field so OnDisable removes the same delegate instance that OnEnable added.
	/// </summary>
	private UnityEngine.Events.UnityAction onTouchTap;

	void OnEnable()
	{
		AudioManager.On3DTouchStatusChangedEvent += On3DTouchStatusChanged;
		// A listener is added on each enable and removed on disable, so one tap
		// toggles once.
		onTouchTap = ()=>
			{
				if (InputController.canInput) {
					UIAudioController.Instance.OnButtonTap( btn3dTouch, ButtonTypes.Circlebutton_orange, true);
					InputController.Instance.DisableInputForDelay (0.5f);
					AudioManager.Toggle3DTouchStatus();
				}
			};
		btn3dTouch.onClick.AddListener(onTouchTap);
		init3DTouchStatus ();
	}

	void OnDisable()
	{
		AudioManager.On3DTouchStatusChangedEvent -= On3DTouchStatusChanged;
		btn3dTouch.onClick.RemoveListener(onTouchTap);
	}

	private void init3DTouchStatus()
	{
		btnTouchImage.sprite = AudioManager.is3DTouchEnabled ? touch3dOnSprite : touch3dOffSprite;
	}

	private void On3DTouchStatusChanged(bool is3DTouchEnabled)
	{
		// Reads the setting back from AudioManager rather than from the event argument.
		btnTouchImage.sprite = AudioManager.is3DTouchEnabled ? touch3dOnSprite : touch3dOffSprite;
	}

}
