/*
 * Drives a collapsible options tab of level-tool buttons. Each press handler toggles isTabOpened
 * and then calls SetTab, which flips the arrow icon and shows or hides the buttons. Whether the
 * level-select button may appear depends on GamePlayUI.withCreator and GamePlayUI.enableSortFlow.
 */
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

public class CreatorUI : MonoBehaviour
{

	public Button btnOpenOptions;
	public Button btnSelectLevel;
	public Button btnReplaceLevel;

	private bool isTabOpened;
        
	void OnEnable ()
	{
		if (GamePlayUI.withCreator) {
			// With the creator enabled, the stored flag replaces the static value: a stored 0 or a
			// missing key gives false, and any other integer gives true.
			GamePlayUI.enableSortFlow = PlayerPrefs.GetInt ("enableSortFlow", 0) == 0 ? false : true;
		}
		if (!GamePlayUI.enableSortFlow) {
			btnSelectLevel.gameObject.SetActive (false);
		}
	}

	public void OnButtonOptionPressed ()
	{
		// The tab toggles when no GamePlayUI exists, or when one exists and its help is not on
		// screen. Otherwise the press is ignored.
		if (GamePlayUI.instance != null && !GamePlayUI.instance.isHelpOnScreen) {
			isTabOpened = !isTabOpened;
			SetTab ();
		} else if (GamePlayUI.instance == null) {
			isTabOpened = !isTabOpened;
			SetTab ();
		}
	}


	public void OnBtnOpenEditorPressed ()
	{
		Singleton<StackManager>.Instance.SpawnUIScreen ("LevelManager", false, true);
		isTabOpened = !isTabOpened;
		SetTab ();
	}

	public void OnBtnLevelSelectorPressed ()
	{
		Singleton<StackManager>.Instance.SpawnUIScreen ("LevelSelector", false, true);
		isTabOpened = !isTabOpened;
		SetTab ();
	}

	void SetTab ()
	{
		if (isTabOpened) {
			// Mirroring the first child on x turns the arrow icon to show the tab's open state.
			btnOpenOptions.transform.GetChild (0).localScale = new Vector3 (-1, 1, 1);
			btnReplaceLevel.gameObject.SetActive (true);
			// The select button opens only in creator mode. Closing hides both buttons regardless
			// of mode.
			if (GamePlayUI.withCreator) {
				btnSelectLevel.gameObject.SetActive (true);
			}
		} else {
			btnOpenOptions.transform.GetChild (0).localScale = new Vector3 (1, 1, 1);
			btnReplaceLevel.gameObject.SetActive (false);
			btnSelectLevel.gameObject.SetActive (false);
		}

	}

}
