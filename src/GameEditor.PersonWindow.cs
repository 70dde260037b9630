/*
 * Draws a radio-style group of toggles that sets which string Constants.currentUser holds as the
 * level path, plus a Reset button and a Menu button that switches the editor back to its block
 * screen. Each toggle writes its new value back through the assignment inside its if. Turning one
 * on clears every other flag, so at most one stays selected. GamePlayUI.localPath is the last
 * member of that group and is static state.
 */
using UnityEngine;

public partial class GameEditor : MonoBehaviour
{
    /// <summary>
    /// Immediate-mode GUI calls this on every GUI event, so selection state lives in fields, not
    /// locals. The toggles sit in one column, each 20 pixels below the last, starting at y=30.
    /// </summary>
    void personWindow(int windowID)
    {
        GUI.Label(new Rect(5, 5, 100, 20), "Path Of Levels : ");
        
        // The branch only runs while the toggle is on. Clicking a toggle that is already on sets
        // it false and skips the branch. That leaves no flag set, while Constants.currentUser
        // keeps the last value stored.
        if (ks=GUI.Toggle(new Rect(5, 30, 100, 20), ks, "Alan Sir"))
        {
            if(ks)
            {
                // The stored strings do not always match the labels: the first two entries differ
                // in spacing and wording. Anything comparing against currentUser must use these
                // literals.
                Constants.currentUser="Alansir";
                ds=false;
                dorrotec=false;
                res=false;
                obtavan=false;
                brirator=false;
                lormedor=false;
                hr=false;
                pr=false;
                o=false;
                
              // Local is cleared together with the other flags, so picking any named entry also
              // ends the local-path mode.
              GamePlayUI.localPath=false;
            }
        }
        
        // Every branch below repeats the same pattern: store its string, then clear all other
        // flags and GamePlayUI.localPath.
        if (ds=GUI.Toggle(new Rect(5, 50, 100, 20), ds, "Brian Sir"))
        {
             if(ds)
            {
                Constants.currentUser="Brianbhai";
                ks=false;
                dorrotec=false;
                res=false;
                obtavan=false;
                brirator=false;
                lormedor=false;
                hr=false;
                pr=false;
                o=false;
                GamePlayUI.localPath=false;
            }
        }

        if (dorrotec=GUI.Toggle(new Rect(5, 70, 100, 20), dorrotec, "Carla"))
        {
            if(dorrotec)
            {
                Constants.currentUser="Carla";
                ks=false;
                ds=false;
                obtavan=false;
                res=false;
                brirator=false;
                lormedor=false;
                hr=false;
                pr=false;
                o=false;
                GamePlayUI.localPath=false;
            }
        }

        if (obtavan=GUI.Toggle(new Rect(5, 90, 100, 20), obtavan, "Dennis"))
        {
            if(obtavan)
            {
                Constants.currentUser="Dennis";
                ks=false;
                ds=false;
                dorrotec=false;
                res=false;
                brirator=false;
                lormedor=false;
                hr=false;
                pr=false;
                o=false;
                GamePlayUI.localPath=false;
            }
        }

        if (brirator=GUI.Toggle(new Rect(5, 110, 100, 20), brirator, "Ethan"))
        {
            if(brirator)
            {
                Constants.currentUser="Ethan";
                ks=false;
                ds=false;
                dorrotec=false;
                res=false;
                obtavan=false;
                lormedor=false;
                hr=false;
                pr=false;
                o=false;
                GamePlayUI.localPath=false;
            }
        }

        if (lormedor=GUI.Toggle(new Rect(5, 130, 100, 20), lormedor, "Felix"))
        {
            if(lormedor)
            {
                Constants.currentUser="Felix";
                ks=false;
                ds=false;
                dorrotec=false;
                res=false;
                obtavan=false;
                brirator=false;
                hr=false;
                pr=false;
                o=false;
                GamePlayUI.localPath=false;
            }
        }

        if (hr=GUI.Toggle(new Rect(5, 150, 100, 20), hr, "George"))
        {
            if(hr)
            {
                Constants.currentUser="George";
                ks=false;
                ds=false;
                dorrotec=false;
                res=false;
                obtavan=false;
                brirator=false;
                lormedor=false;
                pr=false;
                o=false;
                GamePlayUI.localPath=false;
            }
        }
        if (pr=GUI.Toggle(new Rect(5, 170, 100, 20), pr, "Henry"))
        {
            if(pr)
            {
                Constants.currentUser="Henry";
                ks=false;
                ds=false;
                dorrotec=false;
                res=false;
                obtavan=false;
                brirator=false;
                lormedor=false;
                hr=false;
                o=false;
                GamePlayUI.localPath=false;
            }
        }
        if (o=GUI.Toggle(new Rect(5, 190, 100, 20), o, "Other"))
        {
            if(o)
            {
              Constants.currentUser="Other";
              ks=false;
              ds=false;
              dorrotec=false;
              res=false;
              obtavan=false;
              brirator=false;
              lormedor=false;
              hr=false;
              pr=false;
              GamePlayUI.localPath=false;
            }
        }
        // Resource is drawn after Other but stores "Res" rather than its label text.
        if (res=GUI.Toggle(new Rect(5, 210, 100, 20), res, "Resource"))
        {
            if(res)
            {
              Constants.currentUser="Res";
              ks=false;
              ds=false;
              dorrotec=false;
              o=false;
              obtavan=false;
              brirator=false;
              lormedor=false;
              hr=false;
              pr=false;
              GamePlayUI.localPath=false;
            }
        }
         

        // GamePlayUI.localPath serves directly as this toggle's backing state. Turning it on
        // stores "Local" and clears all ten instance flags, but it has no line clearing itself.
        if (GamePlayUI.localPath=GUI.Toggle(new Rect(5, 230, 100, 20), GamePlayUI.localPath, "Local"))
        {
            if(GamePlayUI.localPath)
            {
                Constants.currentUser="Local";
                ks=false;
                ds=false;
                dorrotec=false;
                res=false;
                obtavan=false;
                brirator=false;
                lormedor=false;
                hr=false;
                pr=false;
                o=false;
            }
        }
        // Reset clears all ten flags and turns Local back on. It does not touch
        // Constants.currentUser, so the last stored string stays until another toggle is chosen.
        if (GUI.Button(new Rect(150, 285f, 80f, 20f), "Reset"))
        {
                ks=false;
                ds=false;
                dorrotec=false;
                res=false;
                obtavan=false;
                brirator=false;
                lormedor=false;
                hr=false;
                pr=false;
                o=false;
                GamePlayUI.localPath=true;

        }
        // Menu turns off every screen flag listed, including personScreen, and turns only
        // blockScreen on.
        if (GUI.Button(new Rect(250, 285f, 80f, 20f), "Menu"))
        {
            candyScreen = false;
            blockScreen=true;
            moveCandyScreen = false;
            stickScreen=false;
            bugScreen=false;
            diamondScreen=false;
            objectiveScreen=false;
            personScreen=false;
            bigWormScreen=false;

            // Scroll and container offsets go back to the origin, except the candy scroll, which
            // is placed at x=10.
            blockScroll.transform.localPosition = new Vector3(0,0,0);
            candyScroll.transform.localPosition = new Vector3(10,0,0);
            BlockContainer.transform.localPosition = new Vector3(0,0,0);
            CandyContainer.transform.localPosition = new Vector3(0,0,0);
            ExtraContainer.transform.localPosition = new Vector3(0,0,0);


             // layer is set to 256, and the object root and selected-object text are pointed at
             // their ...1 fields. Whichever screen was active before, these shared references end
             // in the same state after Menu.
             layer=256;
             objectRoot = objectRoot1;
             SelectedObjectText=SelectedObjectText1;
             idsTxt.transform.localPosition = new Vector3(0,0,0);

        }
    }
}
