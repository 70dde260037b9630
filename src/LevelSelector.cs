/*
 * Lets the user pick a level number and level type, then play, replay or edit that level. The
 * dropdown maps indexes 0–5 to the UserProfile.editorLevelType suffixes "", "_SPL", "_M", "_MP",
 * "_H" and "_SP", and OnEnable maps them back. The input field, UserProfile.LevelName and the
 * current level are kept in step, and Previous and Next step the numeric part within 1–3000. What
 * Play does depends on the name of the second live window in StackManager's GameWindowStack: from
 * a menu it opens the gameplay screen, and from gameplay it resets and restarts the level.
 */
using System.Collections.Generic;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelSelector : MonoBehaviour
{
    public InputField inputLevelNo;
    public Dropdown dropDown;

    private int currentlevel;

    void OnEnable()
    {
        // A type that matches none of the six leaves the dropdown at its current value; a null
        // type matches none of them.
        if(UserProfile.editorLevelType == string.Empty)
        {
            dropDown.value = 0; //Normal
        }
        else if(UserProfile.editorLevelType == "_SPL")
        {
            dropDown.value = 1; //SPL
        }
        else if(UserProfile.editorLevelType == "_M")
        {
            dropDown.value = 2; //M
        }
        else if(UserProfile.editorLevelType == "_MP")
        {
            dropDown.value = 3; // MP
        }
        else if(UserProfile.editorLevelType == "_H")
        {
            dropDown.value = 4; // H
        }
        else if(UserProfile.editorLevelType == "_SP")
        {
            dropDown.value = 5; // SP
        }

        // A stored LevelName, which may carry a suffix such as "12_M", takes precedence over the
        // plain current level number.
        if(UserProfile.LevelName != null)
        {
            inputLevelNo.text = UserProfile.LevelName;
        }
        else
        {
            inputLevelNo.text = "" + UserProfile.CurrentLevel;
        }
    }

    void OnDisable()
    {
    }

    public void OnPreviousButtonPressed()
    {
        // Text that does not parse gives 0, which steps to -1 and is then clamped to 1.
        int.TryParse(inputLevelNo.text, out currentlevel);
        currentlevel--;
        currentlevel = Mathf.Clamp(currentlevel, 1, 3000);

        // The numeric part before '_' is stepped and the suffix is dropped, so "12_M" becomes
        // "11". The value parsed from the field is used only when LevelName is empty.
        if(!string.IsNullOrEmpty(UserProfile.LevelName))
        {
            int level = UserProfile.LevelName.Split ('_') [0].TryParseInt (0) - 1;
            level = Mathf.Clamp (level, 1, 3000);
            UserProfile.LevelName = "" + level;
        }
        else
        {
            UserProfile.LevelName = "" + currentlevel;
        }

        inputLevelNo.text = UserProfile.LevelName;
        UserProfile.SetCurrentLevel (int.Parse (UserProfile.LevelName.Split ('_') [0]));

        List<string> gameWindowNameStack = new List<string>();
        // Null entries are skipped, so index 1 is the second live window; fewer than two live
        // windows make the indexer throw ArgumentOutOfRangeException.
        foreach(GameObject child in Singleton<StackManager>.Instance.GameWindowStack)
        {
            if(child != null)
            {
                gameWindowNameStack.Add(child.name);
            }
        }

        UserProfile.LevelName = inputLevelNo.text;
        string windowName = gameWindowNameStack[1];
        // The new level starts immediately only while gameplay is the second window and no help is
        // on screen.
        if(windowName == "GamePlay" && !GamePlayUI.instance.isHelpOnScreen)
        {
            OnPlayButtonPressed ();
        }
    }

    public void OnNextButtonPressed()
    {
        int.TryParse(inputLevelNo.text, out currentlevel);
        currentlevel++;
        currentlevel = Mathf.Clamp(currentlevel, 1, 3000);

        if(!string.IsNullOrEmpty(UserProfile.LevelName))
        {
            // Same stepping as OnPreviousButtonPressed but upward: "12_M" becomes "13", and 3000
            // stays 3000.
            int level = UserProfile.LevelName.Split ('_') [0].TryParseInt (0) + 1;
            level = Mathf.Clamp (level, 1, 3000);
            UserProfile.LevelName = "" + level;
        }
        else
        {
            UserProfile.LevelName = "" + currentlevel;
        }
        inputLevelNo.text = UserProfile.LevelName;
        UserProfile.SetCurrentLevel (int.Parse (UserProfile.LevelName.Split ('_') [0]));

        List<string> gameWindowNameStack = new List<string>();
        foreach(GameObject child in Singleton<StackManager>.Instance.GameWindowStack)
        {
            if(child != null)
            {
                gameWindowNameStack.Add(child.name);
            }
        }

        UserProfile.LevelName = inputLevelNo.text;
        string windowName = gameWindowNameStack[1];
        if(windowName == "GamePlay" && !GamePlayUI.instance.isHelpOnScreen)
        {
            OnPlayButtonPressed ();
        }
    }

    public void OnEditButtonPressed()
    {
        UserProfile.LevelName = inputLevelNo.text;
        // The typed name, suffix included, is saved before the editor scene loads.
        SceneManager.LoadScene("GameEditor");
    }

    public void OnPlayButtonPressed()
    {
        List<string> gameWindowNameStack = new List<string>();
        foreach(GameObject child in Singleton<StackManager>.Instance.GameWindowStack)
        {
            if(child != null)
            {
                gameWindowNameStack.Add(child.name);
            }
        }

        UserProfile.LevelName = inputLevelNo.text;
        string windowName = gameWindowNameStack[1];
        // From a menu, the top screen is popped, the gameplay screen is spawned, and the five
        // gameplay components are added to its root panel before this selector destroys itself.
        if(windowName == "MainMenu" || windowName == "LevelSelector")
        {
            Singleton<StackManager>.Instance.PopScreeen();
            Singleton<StackManager>.Instance.SpawnUIScreen("GamePlay", true, 0.7f, true);

            GameObject gamePlayRoot = GamePlayUI.instance.GamePlayRootPanel;
            gamePlayRoot.AddComponent<GameProcess>();
            gamePlayRoot.AddComponent<GamePlay>();
            gamePlayRoot.AddComponent<CandyGenerator>();
            gamePlayRoot.AddComponent<LevelReader>();
            gamePlayRoot.AddComponent<MatchIndicator>();

            GameObject.Destroy (this.gameObject);
        }
        else if(windowName == "GamePlay" && !GamePlayUI.instance.isHelpOnScreen)
        {
            // From a running level, the level is reset here and the components are added again 0.1
            // seconds later in StartGamePlay.
            GamePlayUI.instance.HidePowerPanel();
            GamePlayUI.instance.ResetLevel();
            Invoke("StartGamePlay", 0.1f);
        }
    }

    private void StartGamePlay()
    {
        GameObject gamePlayRoot = GamePlayUI.instance.GamePlayRootPanel;
        gamePlayRoot.AddComponent<GameProcess>();
        gamePlayRoot.AddComponent<GamePlay>();
        gamePlayRoot.AddComponent<CandyGenerator>();
        gamePlayRoot.AddComponent<LevelReader>();
        gamePlayRoot.AddComponent<MatchIndicator>();

        // The objective is shown one second after the components are added.
        GamePlayUI.instance.Invoke("ShowGameObjective", 1f);
    }

    public void OnCloseButtonPressed()
    {
        Singleton<StackManager>.Instance.OnBackButtonPressed(false);
    }

    public void OnDropDownValueChanged(int id)
    {
        // Reads dropDown.value rather than id; an index outside 0–5 leaves the type unchanged.
        int val = dropDown.value;

        if(val == 0)
        {
            UserProfile.editorLevelType = string.Empty;
        }
        else if(val == 1)
        {
            UserProfile.editorLevelType = "_SPL";
        }
        else if(val == 2)
        {
            UserProfile.editorLevelType = "_M";
        }
        else if(val == 3)
        {
            UserProfile.editorLevelType = "_MP";
        }
        else if(val == 4)
        {
            UserProfile.editorLevelType = "_H";
        }
        else if(val == 5)
        {
            UserProfile.editorLevelType = "_SP";
        }
    }

    public void OnInputValueChanged(string text)
    {
        // The clamped value is overwritten on the next line when the text has a numeric prefix;
        // otherwise the clamped value is kept.
        int.TryParse(inputLevelNo.text, out currentlevel);
        currentlevel = Mathf.Clamp(currentlevel, 1, 3000);
        currentlevel = inputLevelNo.text.Trim().Split('_')[0].TryParseInt(currentlevel);

        // The text argument is not used; the field is read directly. For example, "25_H" fails
        // int.TryParse and is clamped to 1, then its prefix gives 25, while LevelName keeps the
        // full "25_H".
        UserProfile.SetCurrentLevel(currentlevel);
        UserProfile.LevelName = inputLevelNo.text;
    }
}
