/*
 * Builds the shared GetOtherColors list of colour numbers 1 to 6 for the level. It reads the order
 * details, boss display colours and top numbers from GamePlay.instance, then the comma-separated
 * candy layouts in the level XML. Each source maps its own values to a colour number and adds that
 * number only if it is not already present, so the list ends up with distinct entries in the order
 * they were first found. Those GamePlay lists need to be filled before the call; an empty one adds
 * nothing.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

public partial class LevelReader : MonoBehaviour
{
    #region OtherColorsForProbability
    private void GetOtherColorsForProbability(List<XElement> CandyNodeList_xDoc)
    {
        // Cleared first so that a second call does not keep colours from an earlier level.
        GetOtherColors.Clear();
        
        // Each list maps candy numbers to one colour. The lists share no numbers, and a candy
        // number found in none of them adds nothing.
        List<int> difficultCandyRed = new List<int> { 1, 21, 28, 35, 42, 55 };
        List<int> difficultCandyBlue = new List<int> { 2, 22, 29, 36, 43, 56 };
        List<int> difficultCandyGreen = new List<int> { 3, 23, 30, 37, 44, 57 };
        List<int> difficultCandyPurple = new List<int> { 4, 24, 31, 38, 45, 58 };
        List<int> difficultCandyOrange = new List<int> { 5, 25, 32, 39, 46, 59 };
        List<int> difficultCandyYellow = new List<int> { 6, 26, 33, 40, 47, 60 };
        for (int i = 0; i < GamePlay.instance.OrderDetails.Count; i++)
        {
            if (GamePlay.instance.OrderDetails[i].OrderNo < 6)
            {
                // An OrderNo from 0 to 5 becomes colour 1 to 6 by adding one, so OrderNo 2 adds
                // colour 3. An OrderNo of 6 or above is skipped.
                if (!GetOtherColors.Contains(GamePlay.instance.OrderDetails[i].OrderNo + 1))
                    GetOtherColors.Add(GamePlay.instance.OrderDetails[i].OrderNo + 1);
            }
        }
        for (int i = 0; i < GamePlay.instance.ColorToDisplayForBoss.Count; i++)
        {
            // Boss colours are already colour numbers, so no offset is applied, but only values
            // up to 6 are taken.
            if (GamePlay.instance.ColorToDisplayForBoss[i] <= 6)
            {
                if (!GetOtherColors.Contains(GamePlay.instance.ColorToDisplayForBoss[i]))
                    GetOtherColors.Add(GamePlay.instance.ColorToDisplayForBoss[i]);
            }
        }
        for (int x = 0; x < GamePlay.instance.topNo.Count; x++)
        {
            // Values 12 to 17, less 11, give colours 1 to 6. For example, 14 gives 3.
            if (GamePlay.instance.topNo[x] >= 12 && GamePlay.instance.topNo[x] <= 17)
            {
                if (GamePlay.instance.topNo[x] - 11 <= 6)
                {
                    if (!GetOtherColors.Contains(GamePlay.instance.topNo[x] - 11))
                        GetOtherColors.Add(GamePlay.instance.topNo[x] - 11);
                }
            }

            // Values 19 to 24, less 18, give colours 1 to 6. For example, 20 gives 2.
            if (GamePlay.instance.topNo[x] >= 19 && GamePlay.instance.topNo[x] <= 24)
            {
                if (GamePlay.instance.topNo[x] - 18 <= 6)
                {
                    if (!GetOtherColors.Contains(GamePlay.instance.topNo[x] - 18))
                        GetOtherColors.Add(GamePlay.instance.topNo[x] - 18);
                }
            }

            // Values 55 to 60, less 54, give colours 1 to 6. For example, 60 gives 6.
            if (GamePlay.instance.topNo[x] >= 55 && GamePlay.instance.topNo[x] <= 60)
            {
                if (GamePlay.instance.topNo[x] - 54 <= 6)
                {
                    if (!GetOtherColors.Contains(GamePlay.instance.topNo[x] - 54))
                        GetOtherColors.Add(GamePlay.instance.topNo[x] - 54);
                }
            }
        }
        foreach (XElement cur in CandyNodeList_xDoc)
        {
            string[] Candylayout_str = cur.Value.Split(',');
            for (int j = 0; j < Candylayout_str.Length; j++)
            {
                // int.Parse throws on an empty or non-numeric entry, such as the empty string
                // after a trailing comma. That stops the method and leaves the list only partly
                // built.
                int CandyNo = int.Parse(Candylayout_str[j]);
                // Only the first matching colour list counts, so 30 adds colour 3 through the
                // green list.
                if (difficultCandyRed.Contains(CandyNo))
                {
                    if (!GetOtherColors.Contains(1))
                        GetOtherColors.Add(1);
                }
                else if (difficultCandyBlue.Contains(CandyNo))
                {
                    if (!GetOtherColors.Contains(2))
                        GetOtherColors.Add(2);
                }
                else if (difficultCandyGreen.Contains(CandyNo))
                {
                    if (!GetOtherColors.Contains(3))
                        GetOtherColors.Add(3);
                }
                else if (difficultCandyPurple.Contains(CandyNo))
                {
                    if (!GetOtherColors.Contains(4))
                        GetOtherColors.Add(4);
                }
                else if (difficultCandyOrange.Contains(CandyNo))
                {
                    if (!GetOtherColors.Contains(5))
                        GetOtherColors.Add(5);
                }
                else if (difficultCandyYellow.Contains(CandyNo))
                {
                    if (!GetOtherColors.Contains(6))
                        GetOtherColors.Add(6);
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// The enum is nested inside LevelReader, so code outside the class names it
    /// LevelReader.LevelLoadFom.
    /// </summary>
    public enum LevelLoadFom
    {
        Persistent, Runtime, Resource, Server
    }
}
