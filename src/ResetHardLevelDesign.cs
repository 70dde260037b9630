/*
 * Restyles a level popup for hard or normal levels each time it is enabled. OnEnable checks
 * whether UserProfile.CurrentLevel is in HardLevelDataFromList. It swaps in the matching sprites
 * for the main panel, header and close button, and moves the header and level number to that
 * style's anchored positions. It also sets the number's outline and shadow. Nothing changes when
 * GamePlayUI.withCreator is set or when MainContent, LevelHeader or CloseButton is unassigned. The
 * hard label and its particle start hidden; EnableHardParticle shows the particle and OnDisable
 * hides it again.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResetHardLevelDesign : MonoBehaviour {

	public Image MainContent;
	public Image CloseButton;
	public Image LevelHeaderImg;
	public GameObject LevelHeader;
	public GameObject txtLevelNumber;
	public GameObject txtHard;
	public GameObject txtHardParticle;

	public Sprite NormalLevelMainContent;
	public Sprite NormalLevelHeader;
	public Sprite NormalLevelCloseButton;
	public Vector2 NormalLevelHeaderPos;
	public Vector2 NormalLevelNumberPos;

	public Sprite HardLevelMainContent;
	public Sprite HardLevelHeader;
	public Sprite HardLevelCloseButton;
	public Vector2 HardLevelHeaderPos;
	public Vector2 HardLevelNumberPos;

	void Start ()
	{}
	void OnEnable ()
	{
		if (!GamePlayUI.withCreator && MainContent != null && LevelHeader != null && CloseButton != null) {
			// Both start hidden, so a normal level never shows them; only the hard branch turns
			// txtHard back on, and the particle waits for EnableHardParticle.
			txtHard.SetActive (false);
			txtHardParticle.SetActive (false);
			bool isIddhar = false;
			if (UserProfile.instance.HardLevelDataFromList.Contains (UserProfile.CurrentLevel)) {
				isIddhar = true;
			}

			if (isIddhar)
			{
				txtHard.SetActive (true);
				MainContent.sprite = HardLevelMainContent;
				LevelHeaderImg.sprite = HardLevelHeader;
				// Resized after the swap so the header takes the new sprite's native dimensions.
				LevelHeaderImg.SetNativeSize ();
				CloseButton.sprite = HardLevelCloseButton;
				LevelHeader.GetComponent<RectTransform> ().anchoredPosition = HardLevelHeaderPos;
				txtLevelNumber.GetComponent<RectTransform> ().anchoredPosition = HardLevelNumberPos;
				// Hard style drops the shadow; the normal branch re-enables it, so the next enable
				// on a normal level restores it.
				txtLevelNumber.GetComponent<Shadow> ().enabled = false;
				txtLevelNumber.GetComponent<Outline> ().effectColor = new Color (0.4941177f, 0.2313726f, 0.7137255f);
			}
			else
			{
				MainContent.sprite = NormalLevelMainContent;
				LevelHeaderImg.sprite = NormalLevelHeader;
				LevelHeaderImg.SetNativeSize ();
				CloseButton.sprite = NormalLevelCloseButton;
				LevelHeader.GetComponent<RectTransform> ().anchoredPosition = NormalLevelHeaderPos;
				txtLevelNumber.GetComponent<RectTransform> ().anchoredPosition = NormalLevelNumberPos;
				txtLevelNumber.GetComponent<Outline> ().effectColor = new Color (0f, 0.454902f, 0.654902f);
				txtLevelNumber.GetComponent<Shadow> ().enabled = true;
				txtLevelNumber.GetComponent<Shadow> ().effectColor = new Color (0f, 0.454902f, 0.654902f);
			}
		}
	}
		
	/// <summary>
	/// Sets ActiveStatus on txtHard's episodeParticleHide before showing the particle.
	/// </summary>
	void EnableHardParticle ()
	{
		txtHard.GetComponent<episodeParticleHide> ().ActiveStatus = true;
		txtHardParticle.SetActive (true);
	}

	void OnDisable ()
	{
		txtHardParticle.SetActive (false);
	}


}
