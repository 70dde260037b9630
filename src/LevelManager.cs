/*
 * Downloads a range of level XML files from a remote folder and writes them into the app's
 * persistent data folder, showing progress in two text fields. OnReplaceButtonPressed reads the
 * range from the input fields and starts the ReplaceAllLevelsFromRemote coroutine, which requests
 * eight file variants per level one after another. OnNegativeButtonPressed stops that coroutine by
 * name. The toggle keeps GamePlayUI.enableSortFlow and the "enableSortFlow" PlayerPrefs key in
 * step. Each button handler first blocks input for 0.5 seconds and plays a tap sound through
 * shared singletons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// LevelManagement Script
/// </summary>
public class LevelManager : MonoBehaviour
{
    public Button btnReplace, btnCancel;
    public Text txtMessage, txtReplacedLevel;
    public Toggle toggleEnableSortPath;
    public InputField inputFrom, inputTo;
    public Dropdown selectionList;

    /// <summary>
    /// The base URL of the level folders, ending in "/". The name of the selected dropdown option
    /// is appended to it as a subfolder. The LEVELS_SERVER_URL setting (an environment variable),
    /// when set, takes its place, so that levels can be served from this machine.
    /// </summary>
    string LevelLocation = "http://203.0.113.242/Test-Levels/TapBlast/";
    /// <summary>
    /// Inclusive range of level numbers to fetch. Both values persist between presses, so an empty
    /// input field reuses the previous value.
    /// </summary>
    int valueFrom = 1, valueTo = 3000;

    void OnEnable()
    {
        // A missing key reads as 0, so sort flow stays off until the toggle has stored 1.
        GamePlayUI.enableSortFlow = PlayerPrefs.GetInt("enableSortFlow", 0) == 0 ? false : true;
        toggleEnableSortPath.isOn = GamePlayUI.enableSortFlow;

        if(GamePlayUI.withCreator == true)
        {
        }

        inputFrom.text = (valueFrom).ToString();
        inputTo.text = (valueTo).ToString();
    }

    IEnumerator ReplaceAllLevelsFromRemote()
    {
        txtReplacedLevel.text = "Replaced : ";
        txtMessage.text = "REPLACING...";
        // A zero-second wait still suspends until the next frame, so the status texts are drawn
        // before the first request.
        yield return new WaitForSeconds(0.0f);

        // Read on every run; once set, the override stays in LevelLocation for later runs.
        string levelServer = Environment.GetEnvironmentVariable("LEVELS_SERVER_URL");
        if(!string.IsNullOrEmpty(levelServer))
            LevelLocation = levelServer;

        // Each level is tried with the suffixes none, _MP, _M, _H, _1, _SPL, _EM and _SP, in that
        // order. The default range of 1–3000 therefore means up to 24,000 sequential requests.
        for(int level = valueFrom; level <= valueTo; level++)
        {
            // The selected dropdown option's text becomes the subfolder; for example, option "A"
            // and level 7 give LevelLocation + "A/Level-7.xml".
            string path = LevelLocation + selectionList.options[selectionList.value].text;
            path += "/Level-" + level + ".xml";

            WWW www = new WWW(path);
            yield return www;

            // A failed request only changes the status message and leaves any existing local file
            // untouched; the loop then moves on to the next variant.
            if(www.error == null)
            {
                txtMessage.text = "REPLACING : " + level;

                // The local file name matches the remote one, so an existing file for that level
                // and variant is overwritten.
                File.WriteAllText(Application.persistentDataPath + "/Level-" + level + ".xml", www.text);
                // The comma is left out only for level 1, which is the first entry when the range
                // starts at 1.
                if(level == 1)
                    txtReplacedLevel.text = txtReplacedLevel.text + level;
                else
                    txtReplacedLevel.text = txtReplacedLevel.text + "," + level;
            }
            else
            {
                txtMessage.text = "ERROR : " + level;
            }

            path = LevelLocation + selectionList.options[selectionList.value].text;
            path += "/Level-" + level + "_MP.xml";

            www = new WWW(path);
            yield return www;

            if(www.error == null)
            {
                txtMessage.text = "REPLACING : " + level;

                File.WriteAllText(Application.persistentDataPath + "/Level-" + level + "_MP.xml", www.text);
                txtReplacedLevel.text = txtReplacedLevel.text + "," + level + "_MP";
            }
            else
            {
                txtMessage.text = "ERROR : " + level;
            }

            path = LevelLocation + selectionList.options[selectionList.value].text;
            path += "/Level-" + level + "_M.xml";

            www = new WWW(path);
            yield return www;

            if(www.error == null)
            {
                txtMessage.text = "REPLACING : " + level;

                File.WriteAllText(Application.persistentDataPath + "/Level-" + level + "_M.xml", www.text);
                txtReplacedLevel.text = txtReplacedLevel.text + "," + level + "_M";
            }
            else
            {
                txtMessage.text = "ERROR : " + level;
            }

            path = LevelLocation + selectionList.options[selectionList.value].text;
            path += "/Level-" + level + "_H.xml";

            www = new WWW(path);
            yield return www;

            if(www.error == null)
            {
                txtMessage.text = "REPLACING : " + level;

                File.WriteAllText(Application.persistentDataPath + "/Level-" + level + "_H.xml", www.text);
                txtReplacedLevel.text = txtReplacedLevel.text + "," + level + "_H";
            }
            else
            {
                txtMessage.text = "ERROR : " + level;
            }

            path = LevelLocation + selectionList.options[selectionList.value].text;
            path += "/Level-" + level + "_1.xml";

            www = new WWW(path);
            yield return www;

            if(www.error == null)
            {
                txtMessage.text = "REPLACING : " + level;

                File.WriteAllText(Application.persistentDataPath + "/Level-" + level + "_1.xml", www.text);
                txtReplacedLevel.text = txtReplacedLevel.text + "," + level + "_1";
            }
            else
            {
                txtMessage.text = "ERROR : " + level;
            }

            path = LevelLocation + selectionList.options[selectionList.value].text;
            path += "/Level-" + level + "_SPL.xml";

            www = new WWW(path);
            yield return www;

            if(www.error == null)
            {
                txtMessage.text = "REPLACING : " + level;

                File.WriteAllText(Application.persistentDataPath + "/Level-" + level + "_SPL.xml", www.text);
                txtReplacedLevel.text = txtReplacedLevel.text + "," + level + "_SPL";
            }
            else
            {
                txtMessage.text = "ERROR : " + level;
            }

            path = LevelLocation + selectionList.options[selectionList.value].text;
            path += "/Level-" + level + "_EM.xml";

            www = new WWW(path);
            yield return www;

            if(www.error == null)
            {
                txtMessage.text = "REPLACING : " + level;

                File.WriteAllText(Application.persistentDataPath + "/Level-" + level + "_EM.xml", www.text);
                txtReplacedLevel.text = txtReplacedLevel.text + "," + level + "_EM";
            }
            else
            {
                txtMessage.text = "ERROR : " + level;
            }

            path = LevelLocation + selectionList.options[selectionList.value].text;
            path += "/Level-" + level + "_SP.xml";

            www = new WWW(path);
            yield return www;

            if(www.error == null)
            {
                txtMessage.text = "REPLACING : " + level;

                File.WriteAllText(Application.persistentDataPath + "/Level-" + level + "_SP.xml", www.text);
                txtReplacedLevel.text = txtReplacedLevel.text + "," + level + "_SP";
            }
            else
            {
                txtMessage.text = "ERROR : " + level;
            }
        }

        yield return new WaitForSeconds(0.0f);
        // Only a run that finishes the whole range reaches this status; a stopped run keeps the
        // files it has already written.
        txtMessage.text = "REPLACE DONE";

        yield return new WaitForSeconds(0.0f);
    }

    public void OnReplaceButtonPressed(Button clickedButton)
    {
        /*Input Disable*/
        Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
        Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.Green_button_type_1, true);

        if(inputFrom.text.Trim().Length > 0)
            valueFrom = System.Int32.Parse(inputFrom.text.Trim());
        if(inputTo.text.Trim().Length > 0)
            valueTo = System.Int32.Parse(inputTo.text.Trim());
        // The coroutine is started by name because Unity's string form of StopCoroutine, used in
        // OnNegativeButtonPressed, only stops coroutines started by name. Non-numeric text makes
        // Int32.Parse above throw, so nothing starts in that case.
        StartCoroutine("ReplaceAllLevelsFromRemote");
    }

    public void OnCloseButtonPressed(Transform clickedButton)
    {
        /*Input Disable*/
        Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
        Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button, true);

        // Back navigation runs 0.5 seconds later, the same span that input stays blocked.
        Invoke("OnClose", 0.5f);
    }

    public void OnNegativeButtonPressed(Button clickedButton)
    {
        /*Input Disable*/
        Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
        Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.blue_button_type_1, true);

        StopCoroutine("ReplaceAllLevelsFromRemote");
    }

    public void OnToggleValueChange(bool val)
    {
        GamePlayUI.enableSortFlow = val;
        // Stored as 1 or 0 so that OnEnable can restore the toggle.
        PlayerPrefs.SetInt("enableSortFlow", val == true ? 1 : 0);
    }

    private void OnClose()
    {
        Singleton<StackManager>.Instance.OnBackButtonPressed(true);
    }
}
