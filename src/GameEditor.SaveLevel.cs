/*
 * Turns the level on the editor board into an XML level file. It loads a template from Resources
 * and appends one comma-separated row of block tags and one of candy tags for each grid row. It
 * then adds elements for each enabled objective, spawner, obstacle and probability table. Editor
 * fields that are blank or "0" are overwritten with defaults before being written, so those
 * defaults stay in the editor after a save. Flags gathered early, from candy tags, top-spawn slots
 * and power lists, decide which settings elements are added later, so the order of the sections
 * matters. The document is saved under Application.persistentDataPath, and same-named variant
 * files get their star thresholds updated.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Linq;

public partial class GameEditor : MonoBehaviour
{
    /// <summary>
    /// Does nothing when the block container has no children. The template must hold Block, Candy,
    /// NoOfColors, Mode, Objectives and Star elements, because their values are set directly. Every
    /// cell of the NoOfRows by NoOfColumns grid needs a Block_r_c and a Candy_r_c child;
    /// Transform.Find returns null for a missing child, and reading its tag then throws. Nothing
    /// reaches disk unless UserProfile.LevelName is non-empty.
    /// </summary>
    private void SaveThisLevel()
    {
        // These flags start false and are only ever set to true, by candy tags on the board, by
        // selected top-spawn slots and by some power lists. Each one later decides whether a
        // matching settings element, such as a count, move value or probability list, is written.
        bool bossAttackCandy = false;
        bool bombCounterObjectsUsed = false;
        bool colorBlastObjectsUsed = false;
        bool giftBlastObjectsUsed = false;
        bool colorDiamondObjectsUsed = false;
        bool lockObjectsUsed = false;
        bool extraTimeUsed = false;
        bool extraMoveUsed = false;
        bool changeInSequence = false;
        bool negBugObjectsUsed = false;
        bool eggObjectsUsed = false;
        bool colorGenObjectsUsed = false;
        bool moldObjectsUsed = false;
        bool wormObjectsUsed = false;
        bool pinataObjectsUsed = false;
        bool honeyBeesObjectsUsed = false;
        bool spiderBugObjectsUsed = false;


        // The whole save, including the final file write, sits inside this check, so an empty
        // board leaves every file untouched.
        if (BlockContainer.transform.childCount > 0)
        {
            // A current level of zero or below is raised to 1 before anything else is built.
            if (UserProfile.CurrentLevel <= 0)
                UserProfile.SetCurrentLevel(1);
            // An empty or "0" move/time value becomes "25" and is stored back in the field. The
            // same value is later written as NoOfMoves or TotalTime, depending on the mode.
            if(this.moveORtime.Equals(string.Empty) || this.moveORtime.Equals("0"))
                this.moveORtime = "25";
            XDocument myXML = new XDocument();           
            // Every save starts from a freshly parsed copy of the LevelTemplate resource, so
            // elements appended below never pile up across repeated saves.
            myXML = XDocument.Parse(Resources.Load("Xmls/Levels/LevelTemplate").ToString());

            string candyTag = string.Empty;
            string blockTag = string.Empty;
            // Tag sets used to count objective cells. A tag can be in more than one list: tag 4
            // adds 1 to stoneBlockCount and 1 to lockBlockCount. Tag 3 adds 1 to stoneBlockCount
            // and 2 to lockBlockCount.
            List<int> normalBlockIds = new List<int>() { 3, 4, 6, 43, 45 };
            List<int> lockBlockIds = new List<int>() { 4, 26 };
            List<int> frogBlockIds = new List<int>() { 3, 23 };
            int stoneBlockCount = 0;
            int lockBlockCount = 0;
            int frogBlockCount = 0;
            int flowerBlockCount = 0;


            // NoOfRows and NoOfColumns are strings, parsed again on each iteration; a non-numeric
            // value throws FormatException before any row is written.
            for (int rowCounter = 0; rowCounter < int.Parse(NoOfRows); rowCounter++) // for rows
            {
                string blockrow = string.Empty;
                string candyrow = string.Empty;
                for (int colCounter = 0; colCounter < int.Parse(NoOfColumns); colCounter++) // for columns
                {
                    // Block tags must be numeric, because each one is parsed with int.Parse for
                    // the count lists below; a non-numeric tag throws.
                    blockTag = BlockContainer.transform.Find("Block_" + rowCounter + "_" + colCounter).tag;
                    // The tag text is appended as is, so a three-cell row with tags 3, 0 and 45
                    // becomes "3,0,45" once the separators are added below.
                    blockrow = blockrow + blockTag;

                    if (normalBlockIds.Contains(int.Parse(blockTag)))
                    {
                        stoneBlockCount = stoneBlockCount + 1;
                    }
                    if (lockBlockIds.Contains(int.Parse(blockTag)))
                    {
                        lockBlockCount = lockBlockCount + 1;
                    }

                    // Tags in frogBlockIds add two to lockBlockCount rather than one, so one
                    // tag-23 cell contributes 2 to LockObjectiveCount.
                    if (frogBlockIds.Contains(int.Parse(blockTag)))
                    {
                        lockBlockCount = lockBlockCount + 2;
                    }

                    // Tag 48 is counted into flowerBlockCount, which is written as
                    // FlowerObjectiveCount when the flower objective is on.
                    if (blockTag == "48")
                    {
                        flowerBlockCount = flowerBlockCount + 1;
                    }

                    // Candy objects use the same row/column naming as blocks. Each cell's candy
                    // tag goes into the parallel CandyTag row at the same position as its block
                    // tag.
                    candyTag = CandyContainer.transform.Find("Candy_" + rowCounter + "_" + colCounter).tag;
                    candyrow = candyrow + candyTag;

                    // The else-if chain maps candy tags to feature flags; one cell raises at most
                    // one flag, and unlisted tags raise none. Because flags only ever become true,
                    // a single matching cell anywhere on the board enables the related settings
                    // element.
                    if (candyTag == "16")
                        extraTimeUsed = true;
                    else if (candyTag == "17")
                        lockObjectsUsed = true;
                    else if (candyTag == "18")
                        extraMoveUsed = true;
                    else if (candyTag == "21" || candyTag == "22" || candyTag == "23" || candyTag == "24" || candyTag == "25" || candyTag == "26" || candyTag == "27")
                        colorBlastObjectsUsed = true;
                    else if (candyTag == "51" || candyTag == "53")
						spiderBugObjectsUsed = true;
                    else if (candyTag == "200")
                        bossAttackCandy = true;
                    else if (candyTag == "28" || candyTag == "29" || candyTag == "30" || candyTag == "31" || candyTag == "32" || candyTag == "33" || candyTag == "34")
                        colorGenObjectsUsed = true;
                    else if (candyTag == "20")
                        bombCounterObjectsUsed = true;
                    else if (candyTag == "55" || candyTag == "56" || candyTag == "57" || candyTag == "58" || candyTag == "59" || candyTag == "60" || candyTag == "61")
                        giftBlastObjectsUsed = true;
                    else if (candyTag == "63")
                        eggObjectsUsed = true;
                    else if (candyTag == "83" || candyTag == "84" || candyTag == "85" || candyTag == "86" || candyTag == "87" || candyTag == "88")
                        moldObjectsUsed = true;
                    else if (candyTag == "91")
                        wormObjectsUsed = true;
                    else if (candyTag == "93")
                        pinataObjectsUsed = true;
					else if (candyTag == "221" || candyTag == "222" || candyTag == "223" || candyTag == "224" || candyTag == "225" || candyTag == "226")
						honeyBeesObjectsUsed = true;

                    // A comma follows every cell except the last column, so a three-column row
                    // yields "a,b,c" with no trailing separator.
                    if (colCounter != int.Parse(NoOfColumns) - 1)
                    {
                        blockrow = blockrow + ",";
                        candyrow = candyrow + ",";
                    }
                }
                // Each grid row becomes one BlockTag child of the template's Block element and one
                // CandyTag child of Candy, appended in row order, so the first child is row 0.
                XElement xml = new XElement("BlockTag", blockrow);
                myXML.Root.Element("Block").Add(xml);

                xml = new XElement("CandyTag", candyrow);
                myXML.Root.Element("Candy").Add(xml);
            }
            // An empty or "0" colour count defaults to "6" and is stored back in the field before
            // being written to NoOfColors.
            if(this.Colors.Equals(string.Empty) || this.Colors.Equals("0"))
                this.Colors = "6";
            myXML.Root.Element("NoOfColors").Value = this.Colors;

            // LockObjectiveCount is written only for jelly levels; the stone and flower counts
            // below follow the same pattern with their own flags.
            if (this.jelly)
            {
                // With jelly targeting on and a target set, the typed target replaces the counted
                // value: targetJelly "12" gives LockObjectiveCount 12, whatever the number of lock
                // cells. targetJelly must be numeric here, or int.Parse throws.
                if(this.targetingJelly && !this.targetJelly.Equals("-1") && !this.targetJelly.Equals(string.Empty))
                {
                    lockBlockCount = int.Parse(targetJelly);
                }
                myXML.Root.Add(
                    new XElement("LockObjectiveCount", lockBlockCount)
                    );
            }
            if (this.stone)
            {
                myXML.Root.Add(
                    new XElement("StoneObjectiveCount", stoneBlockCount)
                    );
            }
            if (this.flower)
            {
                myXML.Root.Add(
                    new XElement("FlowerObjectiveCount", flowerBlockCount)
                    );
            }

            // IdealRemainingMoves is written for every level, whatever objectives are enabled.
            myXML.Root.Add(
                new XElement("IdealRemainingMoves", IdealRemainingMoves)
                );

            // Both modes reuse moveORtime; only the Mode text and the element name differ.
            if (this.movesForLevel)
            {
                myXML.Root.Element("Mode").Value = "Moves";
                myXML.Root.Add(
                    new XElement("NoOfMoves", this.moveORtime)
                    );
            }
            else
            {
                myXML.Root.Element("Mode").Value = "Time";
                myXML.Root.Add(
                    new XElement("TotalTime", this.moveORtime)
                    );
            }

			// Princess shapes are gathered from parallel per-slot arrays up to
			// totalAvailablePrincess. A slot is left out when any of its X, Y, row or column
			// values is "-1" or empty.
			if (this.princess)
			{
				List<int> nullPositions = new List<int>();
				string princessX = string.Empty;
				string princessY = string.Empty;
				string princessSizeRow = string.Empty;
				string princessSizeCol = string.Empty;
				string pFlip = string.Empty;
				for (int counter = 0; counter < totalAvailablePrincess; counter++)
				{
					if (this.princessX[counter].Equals("-1") 
						|| this.princessY[counter].Equals("-1")
						|| this.princessRow[counter].Equals("-1")
						|| this.princessCol[counter].Equals("-1")
						|| this.princessX[counter].Equals(string.Empty) 
						|| this.princessY[counter].Equals(string.Empty)
						|| this.princessRow[counter].Equals(string.Empty)
						|| this.princessCol[counter].Equals(string.Empty)
						)
					{
						nullPositions.Add(counter);
					}
				}
				// Each valid slot appends its value plus a comma to all five lists in the same
				// slot order, so position n in every list describes the same shape. The trailing
				// comma is trimmed afterwards.
				for (int counter = 0; counter < totalAvailablePrincess; counter++)
				{
					if (!nullPositions.Contains(counter))
					{
						princessX = princessX + this.princessX[counter] + ",";
						princessY = princessY + this.princessY[counter] + ",";
						pFlip = pFlip + flipShape[counter]+ ",";
						// Slots flagged as custom design get "10" put in front of their row and
						// column text, so row "3" is written as "103".
						if(this.customDesign[counter])
						{
							princessSizeRow = princessSizeRow + "10" + this.princessRow[counter] + ",";
							princessSizeCol = princessSizeCol + "10" + this.princessCol[counter] + ",";
						}
						else
						{
							princessSizeRow = princessSizeRow + this.princessRow[counter] + ",";
							princessSizeCol = princessSizeCol + this.princessCol[counter] + ",";
						}
					}
				}
				// When at least one slot survived, the last comma of every list is trimmed and the
				// princess elements are added together.
				if(princessX.Length > 0)
				{
					princessX = princessX.Substring(0, princessX.Length - 1);
					princessY = princessY.Substring(0, princessY.Length - 1);
					princessSizeRow = princessSizeRow.Substring(0, princessSizeRow.Length - 1);
					princessSizeCol = princessSizeCol.Substring(0, princessSizeCol.Length - 1);
					pFlip = pFlip.Substring(0, pFlip.Length - 1);
					// totalPrincess is the number of comma-separated X entries, so "2,5,7" gives
					// 3.
					myXML.Root.Add(
						new XElement("totalPrincess", princessX.Split(',').Length),
						new XElement("PrincessBlockX", princessX),
						new XElement("PrincessBlockY", princessY),
						new XElement("PrincessSizeRow", princessSizeRow),
						new XElement("PrincessSizeCol", princessSizeCol),
						new XElement("PrincessFlip", pFlip),
						new XElement("FillPrincess", this.fillPrincess.ToString()),
						new XElement("IsPrincessObj", this.isPrincessObj.ToString()),
						new XElement("DoubleLayer", this.doubleLayerPrincess.ToString())
					);
				}
				else
				{
					// Clearing the flag when no slot is valid also removes princess from the
					// Objectives string written later, which can let the score target take over.
					this.princess = false;
				}
			}

			// Shaped HC entries follow the same collect, skip and join steps as princess shapes. A
			// slot is also skipped when its colour or count is "-1" or empty, and there is no flip
			// list.
			if (this.shapedHC)
			{
				List<int> nullPositions = new List<int>();
				string shapedHCX = string.Empty;
				string shapedHCY = string.Empty;
				string shapedHCSizeRow = string.Empty;
				string shapedHCSizeCol = string.Empty;
				string shapedHCColor = string.Empty;
				string shapedHCCount = string.Empty;
				for (int counter = 0; counter < totalAvailableShapedHC; counter++)
				{
					if (this.shapedHCX[counter].Equals("-1") 
						|| this.shapedHCY[counter].Equals("-1")
						|| this.shapedHCRow[counter].Equals("-1")
						|| this.shapedHCCol[counter].Equals("-1")
						|| this.shapedHCColor[counter].Equals("-1")
						|| this.shapedHCCount[counter].Equals("-1")
						|| this.shapedHCX[counter].Equals(string.Empty) 
						|| this.shapedHCY[counter].Equals(string.Empty)
						|| this.shapedHCRow[counter].Equals(string.Empty)
						|| this.shapedHCCol[counter].Equals(string.Empty)
						|| this.shapedHCColor[counter].Equals(string.Empty)
                        || this.shapedHCCount[counter].Equals(string.Empty)
						)
					{
						nullPositions.Add(counter);
					}
				}
				for (int counter = 0; counter < totalAvailableShapedHC; counter++)
				{
					if (!nullPositions.Contains(counter))
					{
						shapedHCX = shapedHCX + this.shapedHCX[counter] + ",";
						shapedHCY = shapedHCY + this.shapedHCY[counter] + ",";
						// Custom-design slots get the same "10" prefix on row and column as
						// princess shapes.
						if(this.customDesign[counter])
						{
							shapedHCSizeRow = shapedHCSizeRow + "10" + this.shapedHCRow[counter] + ",";
							shapedHCSizeCol = shapedHCSizeCol + "10" + this.shapedHCCol[counter] + ",";
						}
						else
						{
							shapedHCSizeRow = shapedHCSizeRow + this.shapedHCRow[counter] + ",";
							shapedHCSizeCol = shapedHCSizeCol + this.shapedHCCol[counter] + ",";
						}
						shapedHCColor = shapedHCColor + this.shapedHCColor[counter] + ",";
						shapedHCCount = shapedHCCount + this.shapedHCCount[counter] + ",";
					}
				}
				if (shapedHCX.Length > 0)
				{
					shapedHCX = shapedHCX.Substring(0, shapedHCX.Length - 1);
					shapedHCY = shapedHCY.Substring(0, shapedHCY.Length - 1);
					shapedHCSizeRow = shapedHCSizeRow.Substring(0, shapedHCSizeRow.Length - 1);
					shapedHCSizeCol = shapedHCSizeCol.Substring(0, shapedHCSizeCol.Length - 1);
					shapedHCColor = shapedHCColor.Substring(0, shapedHCColor.Length - 1);
					shapedHCCount = shapedHCCount.Substring(0, shapedHCCount.Length - 1);
					myXML.Root.Add(
						new XElement("totalShapedHC", shapedHCX.Split(',').Length),
						new XElement("ShapedHCBlockX", shapedHCX),
						new XElement("ShapedHCBlockY", shapedHCY),
						new XElement("ShapedHCSizeRow", shapedHCSizeRow),
						new XElement("ShapedHCSizeCol", shapedHCSizeCol),
						new XElement("ShapedHCColor", shapedHCColor),
						new XElement("ShapedHCCount", shapedHCCount)
					);
				}
				else
				{
					// With no valid slot the shapedHC flag is cleared and no ShapedHC elements are
					// written.
					this.shapedHC = false;
				}
			}
			// Goal paths: the points within a path are joined with ";" and the paths with "|",
			// taking only the first MultiBoardValue paths. Paths [a,b] and [c] with
			// MultiBoardValue 2 give "a;b|c".
			if(Goalpath != null && Goalpath.Count > 0)
			{
				string gPath = string.Empty;
				for (int counter = 0; counter < Goalpath.Count; counter++)
				{
                    // Paths at index MultiBoardValue or beyond are ignored entirely, so a
                    // single-board level writes only its first path.
                    if (counter < MultiBoardValue)
                    {
                        string path = string.Empty;
                        for (int i = 0; i < Goalpath[counter].Count; i++)
                        {
                            // The first point gets no leading separator; later points are preceded
                            // by ";".
                            if (i == 0)
                            {
                                path = path + Goalpath[counter][i];
                            }
                            else
                            {
                                path = path + ";" + Goalpath[counter][i];
                            }
                        }
                        // A middle path is joined with "|" even when it is empty. A path at the
                        // last index of Goalpath is appended only when it has points, and index 0
                        // sets gPath directly.
                        if (counter != 0 && counter != Goalpath.Count - 1)
                        {
                            gPath = gPath + "|" + path;
                        }
                        else if (counter != 0 && counter == Goalpath.Count - 1)
                        {
                            if (path != string.Empty)
                            {
                                gPath = gPath + "|" + path;
                            }
                        }
                        else
                        {
                            gPath = path;
                        }
                    }
                }
				// MultiGoalEnable is written only for multi-board levels, while GoalPath is
				// written whenever Goalpath has entries.
				if(MultiBoardValue > 1)
				{
					myXML.Root.Add(
					 new XElement("MultiGoalEnable", MultiGoalEnable)
					);
				}
                myXML.Root.Add(
               new XElement("GoalPath", gPath)
               );

            }
			// TotalScreens is written for every level, even when there are no goal paths.
			myXML.Root.Add(
				new XElement("TotalScreens", MultiBoardValue)
			);
            if (this.QuestModeEnable)
            {
                myXML.Root.Add(
                    new XElement("QuestMode", QuestModeEnable)
                    );
            }

            // Teleport entries marked "cleared" are skipped. Each kept entry is prefixed with ";"
            // and the leading ";" is removed afterwards, so ["a","cleared","b"] gives "a;b". No
            // element is written when every entry is cleared.
            if (this.teleportBlocks != null && this.teleportBlocks.Count > 0)
            {
                string teleportBlocksString = string.Empty;
                for (int i = 0; i < this.teleportBlocks.Count; i++)
                {
                    if (this.teleportBlocks[i] != "cleared")
                    {
                        string token = ";" + this.teleportBlocks[i];
                        teleportBlocksString = teleportBlocksString + string.Empty + token;
                    }
                }
                if (!string.Empty.Equals(teleportBlocksString))
                {
                    if (teleportBlocksString.ElementAt(0) == ';')
                        teleportBlocksString = teleportBlocksString.Substring(1);
                    myXML.Root.Add(
                   new XElement("teleportBlocks", teleportBlocksString)
                   );
                }
            }

            // Ring blocks: a slot is skipped when its X, Y or health is "-1" or empty. The three
            // lists are written in slot order, and the flag is cleared when nothing remains.
            if (this.ringggUsed)
			{
				List<int> nullPositions = new List<int>();
				string ringBlockX = string.Empty;
				string ringBlockY = string.Empty;
				string ringBlockHealth = string.Empty;

				for (int counter = 0; counter < totalAvailableRing; counter++)
				{
					if (this.ringggX[counter].Equals("-1") 
						|| this.ringggY[counter].Equals("-1") 
						|| this.ringggHealth[counter].Equals("-1") 
						|| this.ringggX[counter].Equals(string.Empty) 
						|| this.ringggY[counter].Equals(string.Empty)
						|| this.ringggHealth[counter].Equals(string.Empty)
						)
					{						
							nullPositions.Add(counter);
					}
				}
				for (int counter = 0; counter < totalAvailableRing; counter++)
				{
					if (!nullPositions.Contains(counter))
					{
						ringBlockX = ringBlockX + this.ringggX[counter] + ",";
						ringBlockY = ringBlockY + this.ringggY[counter] + ",";
						ringBlockHealth = ringBlockHealth + this.ringggHealth[counter] + ",";
					}
				}
				// The length check on X stands for all three lists, since every kept slot appends
				// to each of them.
				if (ringBlockX.Length > 0)
				{
					ringBlockX = ringBlockX.Substring(0, ringBlockX.Length - 1);
					ringBlockY = ringBlockY.Substring(0, ringBlockY.Length - 1);
					ringBlockHealth = ringBlockHealth.Substring(0, ringBlockHealth.Length - 1);
					
					myXML.Root.Add(
						new XElement("RingBlockX", ringBlockX),
						new XElement("RingBlockY", ringBlockY),
						new XElement("RingBlockHealth", ringBlockHealth)
					);
				}
				else
				{
					this.ringggUsed = false;
				}
			}

			// Written only when a honey bee candy tag was seen on the board. Each entry of
			// HoneyBeereInfo other than "0" becomes one BeeCount child in list order; if every
			// entry is "0", the HoneyBee element is still added but left empty.
			if (honeyBeesObjectsUsed && this.HoneyBeereInfo.Count > 0)
			{				
				XElement any = new XElement("HoneyBee");
				foreach(string beeInfo in this.HoneyBeereInfo)
				{
					if(beeInfo != "0")
					{
						XElement ss = new XElement("BeeCount", beeInfo);
						any.Add(ss);
					}
				}
				myXML.Root.Add(any);
			}
				// Fruit pizza entries: a slot is skipped when its X, Y or id is "-1" or empty.
				// Kept slots give parallel FruitPizzaBlockX, FruitPizzaBlockY and FruitPizzaId
				// lists, and the flag is cleared if none remain.
				if (this.fruitPizzaUsed)
				{
					List<int> nullPositions = new List<int>();
					string fruitPizzaX = string.Empty;
					string fruitPizzaY = string.Empty;
					string itemId = string.Empty;

					for (int counter = 0; counter < totalAvailableRing; counter++)
					{
						if (this.fruitPizzaX[counter].Equals("-1")
							|| this.fruitPizzaY[counter].Equals("-1")
							|| this.fruitPizzaId[counter].Equals("-1")
							|| this.fruitPizzaX[counter].Equals(string.Empty)
							|| this.fruitPizzaY[counter].Equals(string.Empty)
							|| this.fruitPizzaId[counter].Equals(string.Empty)
							)
						{
							nullPositions.Add(counter);
						}
					}
					for (int counter = 0; counter < totalAvailableRing; counter++)
					{
						if (!nullPositions.Contains(counter))
						{
							fruitPizzaX = fruitPizzaX + this.fruitPizzaX[counter] + ",";
							fruitPizzaY = fruitPizzaY + this.fruitPizzaY[counter] + ",";
							itemId = itemId + this.fruitPizzaId[counter] + ",";
						}
					}
					if (fruitPizzaX.Length > 0)
					{
						fruitPizzaX = fruitPizzaX.Substring(0, fruitPizzaX.Length - 1);
						fruitPizzaY = fruitPizzaY.Substring(0, fruitPizzaY.Length - 1);
						itemId = itemId.Substring(0, itemId.Length - 1);

						myXML.Root.Add(
							new XElement("FruitPizzaBlockX", fruitPizzaX),
							new XElement("FruitPizzaBlockY", fruitPizzaY),
							new XElement("FruitPizzaId", itemId)
						);
					}
					else
					{
						this.fruitPizzaUsed = false;
					}
				}
				// Ice cream entries keep X, Y, shape and count per valid slot; the counts are
				// written under the IceCreamBlockHealth element.
				if (this.iceCreamUsed)
			{
				List<int> nullPositions = new List<int>();
				string iceCreamX = string.Empty;
				string iceCreamY = string.Empty;
				string iceCreamShapeIds = string.Empty;
				string iceCreamCounts = string.Empty;

				for (int counter = 0; counter < totalAvailablePrincess; counter++)
				{
					if (this.iceCreamX[counter].Equals("-1") 
						|| this.iceCreamY[counter].Equals("-1")
						|| this.iceCreamShape[counter].Equals("-1")
						|| this.iceCreamCount[counter].Equals("-1")
						|| this.iceCreamX[counter].Equals(string.Empty) 
						|| this.iceCreamY[counter].Equals(string.Empty)
						|| this.iceCreamShape[counter].Equals(string.Empty)
						|| this.iceCreamCount[counter].Equals(string.Empty)

						)
					{
						nullPositions.Add(counter);
					}
				}
				for (int counter = 0; counter < totalAvailablePrincess; counter++)
				{
					if (!nullPositions.Contains(counter))
					{
						iceCreamX = iceCreamX + this.iceCreamX[counter] + ",";
						iceCreamY = iceCreamY + this.iceCreamY[counter] + ",";
						iceCreamShapeIds = iceCreamShapeIds + this.iceCreamShape[counter] + ",";
						iceCreamCounts = iceCreamCounts + this.iceCreamCount[counter] + ",";
					}
				}
				if (iceCreamX.Length > 0)
				{
					iceCreamX = iceCreamX.Substring(0, iceCreamX.Length - 1);
					iceCreamY = iceCreamY.Substring(0, iceCreamY.Length - 1);
					iceCreamShapeIds = iceCreamShapeIds.Substring(0, iceCreamShapeIds.Length - 1);
					iceCreamCounts = iceCreamCounts.Substring(0, iceCreamCounts.Length - 1);
					myXML.Root.Add(
						new XElement("IceCreamBlockX", iceCreamX),
						new XElement("IceCreamBlockY", iceCreamY),
						new XElement("IceCreamShape", iceCreamShapeIds),
						new XElement("IceCreamBlockHealth", iceCreamCounts)
					);
				}
				else
				{
					this.iceCreamUsed = false;
				}
			}

			// Cones use five fixed slots. A slot is skipped when any of its five values is "-1" or
			// empty.
			if (this.isCone)
			{
				List<int> nullPositions = new List<int>();
				string coneX = string.Empty;
				string coneY = string.Empty;
				string coneSizeRow = string.Empty;
				string coneSizeCol = string.Empty;
				string coneVariationId = string.Empty;

				for (int counter = 0; counter < 5; counter++)
				{
					if (this.coneX[counter].Equals("-1") 
						|| this.coneY[counter].Equals("-1")
						|| this.coneRow[counter].Equals("-1")
						|| this.coneCol[counter].Equals("-1")
						|| this.coneVariationId[counter].Equals("-1")
						|| this.coneX[counter].Equals(string.Empty) 
						|| this.coneY[counter].Equals(string.Empty)
						|| this.coneRow[counter].Equals(string.Empty)
						|| this.coneCol[counter].Equals(string.Empty)
						|| this.coneVariationId[counter].Equals(string.Empty)

						)
					{
						nullPositions.Add(counter);
					}
				}
				for (int counter = 0; counter < 5; counter++)
				{
					if (!nullPositions.Contains(counter))
					{
						coneX = coneX + this.coneX[counter] + ",";
						coneY = coneY + this.coneY[counter] + ",";
						// For a custom-design slot, "10" is put in front of row, column and
						// variation id alike, so variation "2" becomes "102".
						if(this.customDesign[counter])
						{
							coneSizeRow = coneSizeRow + "10" + this.coneRow[counter] + ",";
							coneSizeCol = coneSizeCol + "10" + this.coneCol[counter] + ",";
							coneVariationId = coneVariationId + "10" + this.coneVariationId[counter] + ",";
						}
						else
						{
							coneSizeRow = coneSizeRow + this.coneRow[counter] + ",";
							coneSizeCol = coneSizeCol + this.coneCol[counter] + ",";
							coneVariationId = coneVariationId + this.coneVariationId[counter] + ",";
						}
						
					}
				}
				if (coneX.Length > 0)
				{
					coneX = coneX.Substring(0, coneX.Length - 1);
					coneY = coneY.Substring(0, coneY.Length - 1);
					coneSizeRow = coneSizeRow.Substring(0, coneSizeRow.Length - 1);
					coneSizeCol = coneSizeCol.Substring(0, coneSizeCol.Length - 1);
					coneVariationId = coneVariationId.Substring(0, coneVariationId.Length - 1);
					myXML.Root.Add(
						new XElement("coneBlockX", coneX),
						new XElement("coneBlockY", coneY),
						new XElement("coneSizeRow", coneSizeRow),
						new XElement("coneSizeCol", coneSizeCol),
						new XElement("coneVariationId", coneVariationId)
					);
				}
				else
				{
					this.isCone = false;
				}
			}

            // Bears follow the princess steps with their own flip list and their fill and
            // double-layer flags. Clearing the flag when no slot is valid also removes bears from
            // the Objectives string.
            if (this.bears)
            {
                List<int> nullPositions = new List<int>();
                string bearsX = string.Empty;
                string bearsY = string.Empty;
                string bearsSizeRow = string.Empty;
                string bearsSizeCol = string.Empty;
                string bFlip = string.Empty;
                for (int counter = 0; counter < totalAvailableBears; counter++)
                {
                    if (this.bearsX[counter].Equals("-1")
                        || this.bearsY[counter].Equals("-1")
                        || this.bearsRow[counter].Equals("-1")
                        || this.bearsCol[counter].Equals("-1")
                        || this.bearsX[counter].Equals(string.Empty)
                        || this.bearsY[counter].Equals(string.Empty)
                        || this.bearsRow[counter].Equals(string.Empty)
                        || this.bearsCol[counter].Equals(string.Empty)
                        )
                    {
                        nullPositions.Add(counter);
                    }
                }
                for (int counter = 0; counter < totalAvailableBears; counter++)
                {
                    if (!nullPositions.Contains(counter))
                    {
                        bearsX = bearsX + this.bearsX[counter] + ",";
                        bearsY = bearsY + this.bearsY[counter] + ",";
                        bFlip = bFlip + flipShapeBears[counter] + ",";
                        if (this.customDesign[counter])
                        {
                            bearsSizeRow = bearsSizeRow + "10" + this.bearsRow[counter] + ",";
                            bearsSizeCol = bearsSizeCol + "10" + this.bearsCol[counter] + ",";
                        }
                        else
                        {
                            bearsSizeRow = bearsSizeRow + this.bearsRow[counter] + ",";
                            bearsSizeCol = bearsSizeCol + this.bearsCol[counter] + ",";
                        }
                    }
                }
                if (bearsX.Length > 0)
                {
                    bearsX = bearsX.Substring(0, bearsX.Length - 1);
                    bearsY = bearsY.Substring(0, bearsY.Length - 1);
                    bearsSizeRow = bearsSizeRow.Substring(0, bearsSizeRow.Length - 1);
                    bearsSizeCol = bearsSizeCol.Substring(0, bearsSizeCol.Length - 1);
                    bFlip = bFlip.Substring(0, bFlip.Length - 1);
                    myXML.Root.Add(
                        new XElement("bearsBlockX", bearsX),
                        new XElement("bearsBlockY", bearsY),
                        new XElement("bearsSizeRow", bearsSizeRow),
                        new XElement("bearsSizeCol", bearsSizeCol),
                        new XElement("bearsFlip", bFlip),
                        new XElement("FillBears", this.fillBears.ToString()),
                        new XElement("DoubleLayerBears", this.doubleLayerBears.ToString())
                    );
                }
                else
                {
                    this.bears = false;
                }

            }

            // Up to 15 position areas are written. An area is kept only when X, Y, width and
            // height are all set and none is "-1"; when none qualify, no posArea elements are
            // written.
            string posAreaX = string.Empty;
            string posAreaY = string.Empty;
            string posAreaWidth = string.Empty;
            string posAreaHeight = string.Empty;
            for (int i = 0; i < 15; i++)
            {
                if (!this.posAreaX[i].Equals("-1")
                    && !this.posAreaY[i].Equals("-1")
                    && !this.posAreaWidth[i].Equals("-1")
                    && !this.posAreaHeight[i].Equals("-1")
                    && !this.posAreaX[i].Equals(string.Empty)
                    && !this.posAreaY[i].Equals(string.Empty)
                    && !this.posAreaWidth[i].Equals(string.Empty)
                    && !this.posAreaHeight[i].Equals(string.Empty))
                {
                    posAreaX = posAreaX + this.posAreaX[i] + ",";
                    posAreaY = posAreaY + this.posAreaY[i] + ",";
                    posAreaWidth = posAreaWidth + this.posAreaWidth[i] + ",";
                    posAreaHeight = posAreaHeight + this.posAreaHeight[i] + ",";
                }

            }
            if (posAreaX.Length > 0)
            {
                posAreaX = posAreaX.Substring(0, posAreaX.Length - 1);
                posAreaY = posAreaY.Substring(0, posAreaY.Length - 1);
                posAreaWidth = posAreaWidth.Substring(0, posAreaWidth.Length - 1);
                posAreaHeight = posAreaHeight.Substring(0, posAreaHeight.Length - 1);
                myXML.Root.Add(new XElement("posAreaX", posAreaX),
                            new XElement("posAreaY", posAreaY),
                            new XElement("posAreaWidth", posAreaWidth),
                            new XElement("posAreaHeight", posAreaHeight));
            }
            
            // Any one of the three boss flags counts as the single boss objective in the
            // Objectives string.
            bool isBoss = false;
            if (boss1 || boss2 || boss3)
                isBoss = true;
            // The score target is turned on only when no other objective, quest mode included, is
            // active. It is checked after the princess and bears flags may have been cleared
            // above. An empty or "0" target score becomes "1000".
            if (!this.QuestModeEnable && !jelly && !order && !stone && !princess && !ingredient && !flower && !specialObject && !isBoss && !bears)
            {
                scoreTarget = true;
                if (this.targetScore.Equals(string.Empty) || this.targetScore.Equals("0"))
                {
                    this.targetScore = "1000";
                }
            }
            else
            {
                scoreTarget = false;
            }

			// Objectives is a fixed-order list of 11 values from bool.ToString. A jelly-only level
			// gives "False,True,False,False,False,False,False,False,False,False,False", so the
			// position of each flag carries its meaning.
			myXML.Root.Element("Objectives").Value = 
				scoreTarget + "," 
				+ jelly + "," 
				+ order + "," 
				+ stone + "," 
				+ princess + "," 
				+ ingredient + "," 
				+ flower + ","
				+ specialObject + "," 
				+ isBoss + ","
				+ this.bears + "," 
				+ this.QuestModeEnable;

			// TargetScore is added only when the score target was chosen above, using the possibly
			// defaulted value.
			if (this.scoreTarget)
			{
				myXML.Root.Add(
				new XElement("TargetScore", this.targetScore)
				);
			}
			// Each active boss adds its own health element plus a BossAttackInterval element. The
			// orders section below can add one more BossAttackInterval.
			if (this.boss1)
			{
				myXML.Root.Add(
					new XElement("BossAttackInterval", bossAttackInterval),
					new XElement("boss1HealthCount", boss1HealthCount)
					);
			}
			if (this.boss2)
			{
				myXML.Root.Add(
					new XElement("BossAttackInterval", bossAttackInterval),
					new XElement("boss2HealthCount", boss2HealthCount)
					);
			}
			if (this.boss3)
			{
				myXML.Root.Add(
					new XElement("BossAttackInterval", bossAttackInterval),
					new XElement("boss3HealthCount", boss3HealthCount)
					);
			}
			// Per-power energy values and the edge-block match probabilities are written only when
			// bossOnFire is set.
			if(this.bossOnFire)
			{
				myXML.Root.Add(
				   new XElement("stripeHEnergy", stripeHEnergy),
				   new XElement("stripeVEnergy", stripeVEnergy),
				   new XElement("stripeLEnergy", stripeLEnergy),
				   new XElement("stripeREnergy", stripeREnergy),
				   new XElement("bombEnergy", bombEnergy),
				   new XElement("rainbowEnergy", rainbowEnergy),
				   new XElement("combEnergy", combEnergy),
				   new XElement("MatchProbForEdgeBlocks", this.MatchProbForEdgeBlocks),
				   new XElement("MatchProbForEdgeBlocksRandom", this.MatchProbForEdgeBlocksRandom)
				   );
				   
			}
			// The rocket health elements are independent; each is written only when its own flag
			// is on.
			if(rocket2x2Health)
			{
				myXML.Root.Add(
				   new XElement("rocket2x2Health", rocket2x2HealthValue)
				   );
			}
			if(rocket3x3Health)
			{
				myXML.Root.Add(
				   new XElement("rocket3x3Health", rocket3x3HealthValue)
				   );
			}
			// spObjCount accompanies the special-object objective; the ingredient objective below
			// writes its target, entry/exit columns and multi-ingredient flag together.
			if(this.specialObject)
			{
				myXML.Root.Add(
					new XElement("spObjCount", this.spObjCount)
                    );
			}
			if(this.ingredient)
			{
				myXML.Root.Add(
					new XElement("MultiIngredientEnable", MultiIngredientEnable),
					new XElement("Ingredient", this.targetIngredient),
					new XElement("IngredientExitCol", this.ingredientExitCol),
					new XElement("IngredientEntryCol", this.ingredientEntryCol)
					);
			}
			// Top slots 54 to 60 each have their own diamond entry column element, written only
			// when that slot is selected.
			if(this.top[54])
			{
				myXML.Root.Add(
				   new XElement("BlueDiamondEntryCol", blueDiamondEntryCol)
					);
			}
			if(this.top[55])
			{
				myXML.Root.Add(
					new XElement("OrangeDiamondEntryCol", orangeDiamondEntryCol)
					);
			}
			if(this.top[56])
			{
				myXML.Root.Add(
					new XElement("PurpleDiamondEntryCol", purpleDiamondEntryCol)
					);
			}
			if(this.top[57])
			{
				myXML.Root.Add(
					new XElement("YellowDiamondEntryCol", yellowDiamondEntryCol)
					);
			}
			if(this.top[58])
			{
				myXML.Root.Add(
					new XElement("GreenDiamondEntryCol", greenDiamondEntryCol)
					);
			}
			if(this.top[59])
			{
				myXML.Root.Add(
					new XElement("RedDiamondEntryCol", redDiamondEntryCol)
					);
			}
			if(this.top[60])
			{
				myXML.Root.Add(
					new XElement("PinkDiamondEntryCol", pinkDiamondEntryCol)
					);
			}

            // When by-move probabilities are on, lap decides how many entries are written.
            // ProbCount lists the first lap interval values, then one Probability child follows
            // per lap. For lap 2, ProbCount is "i0,i1" and two Probability elements follow. lap
            // must be numeric.
            if (this.ProbabilityByMove && int.Parse(lap) > 0)
            {
                myXML.Root.Add(
                    new XElement("ColorToDisplay")
                    );
                // Each interval is followed by a comma, and the last one is trimmed; lap is
                // positive here, so the string is never empty.
                string probCount = string.Empty;
                for (int i = 0; i < int.Parse(lap); i++)
                {
                    probCount = probCount + this.byMoveInterval[i];
                    probCount = probCount + ",";
                }
                probCount = probCount.Substring(0, probCount.Length - 1);
                

                XElement xml = new XElement("ProbCount", probCount);
                myXML.Root.Element("ColorToDisplay").Add(xml);
                
                for (int i = 0; i < int.Parse(lap); i++)
                {
                    string prob = string.Empty;
                    // Each lap contributes seven values, ColorToDisplayProbByMove[i][0] to [6],
                    // joined with commas.
                    for (int j = 0; j < 7; j++)
                    {
                        prob = prob + this.ColorToDisplayProbByMove[i][j];
                        prob = prob + ",";
                    }
                    if (prob.Length > 0)
                    {
                        prob = prob.Substring(0, prob.Length - 1);

                        XElement noxml = new XElement("Probability", prob);
                        myXML.Root.Element("ColorToDisplay").Add(noxml);
                    }
                }

            }

            // Boss colour probabilities read indices 1 to 7, never 0. For each enabled colour, the
            // index goes into ColorNoForBoss and its probability into ColorProbForBoss at the same
            // position, so colours 2 and 5 give "2,5".
            if (this.BossAttackCandyHealth)
            {
                if (boss1 || boss2 || boss3)
                {
                    string noX = string.Empty;
                    string probX = string.Empty;
                    for (int i = 1; i < 8; i++)
                    {
                        if (this.ColorToDisplayForBoss[i])
                        {
                            noX = noX + i;
                            noX = noX + ",";
                            probX = probX + this.ColorToDisplayProbForBoss[i];
                            probX = probX + ",";
                        }

                    }
                    if (noX.Length > 0 && probX.Length > 0)
                    {
                        noX = noX.Substring(0, noX.Length - 1);
                        probX = probX.Substring(0, probX.Length - 1);
                        myXML.Root.Add(
                        new XElement("ColorToDisplayForBoss", new XElement("ColorNoForBoss", noX), new XElement("ColorProbForBoss", probX))
                        );
                    }
                }
            }

            // onFireOne takes precedence: the condition is "1" when it is set, otherwise "2".
            if (onFireOne || onFireTwo)
            {
                myXML.Root.Add(
                    new XElement("onfireCondition", onFireOne ? "1" : "2")
                    );

                myXML.Root.Add(
                    new XElement("totalMatchForOnFire", totalMatchForOnFire)
                );
            }

            // Each selected direction writes its index, with its probability at the same position.
            // The block runs only when some entry is true, so the trimmed strings are never empty.
            if (this.dirForMegaBlast.Contains(true))
            {
                List<string> selectionDir = new List<string>();
                List<string> selectionDirProb = new List<string>();
                for (int i = 0; i < this.dirForMegaBlast.Count; i++)
                {
                    if (this.dirForMegaBlast[i])
                    {
                        selectionDir.Add(i.ToString());

                        // A null or empty probability is replaced by "-1" in the field itself, so
                        // the placeholder stays in the editor after saving.
                        if (this.dirForMegaBlastProb[i] == null || this.dirForMegaBlastProb[i] == string.Empty)
                        {
                            dirForMegaBlastProb[i] = "-1";
                        }
                        selectionDirProb.Add(this.dirForMegaBlastProb[i]);
                    }
                }
                
                string optionsi = string.Empty;
                string optionsProb = string.Empty;
                foreach (string option in selectionDir)
                {                    
                    optionsi = optionsi + option + ",";
                }
                   
                foreach (string option in selectionDirProb)
                {
                    optionsProb = optionsProb + option + ",";
                }
                   
                optionsi = optionsi.Substring(0, optionsi.Length - 1);
                optionsProb = optionsProb.Substring(0, optionsProb.Length - 1);
                myXML.Root.Add(
                new XElement("dirForMegaBlast", optionsi)
                );

                myXML.Root.Add(
                new XElement("dirForMegaBlastProb", optionsProb)
                );
            }

			// Orders: No lists the selected order indices and Counts the matching counts in the
			// same order. Selecting orders 3 and 15 gives No "3,15".
			if(this.order)
			{
				XElement orders = new XElement("Orders");
				myXML.Root.Add(orders);
				XElement No = new XElement("No");
				orders.Add(No);
				XElement Counts = new XElement("Counts");
				orders.Add(Counts);
				XElement prob = new XElement("Prob");
				string Values = string.Empty;
				string Counters = string.Empty;
				bool first = true;
				for (int i = 0; i < this.Orders.Count; i++)
				{
					if (this.Orders[i])
					{
						Values += (i);
						Values += ",";
						// An empty or "0" count takes a default by index: 44 gets "1", the indices
						// listed next are set to "0", and every other index gets "10". The default
						// is stored back into OrdersCount.
						if (this.OrdersCount[i].Equals(string.Empty) || this.OrdersCount[i].Equals("0"))
						{
                            if(i == 44)
                                this.OrdersCount[i] = "1";
                            else if (i == 7 || i == 10 || i == 11 || i == 12 || i == 13 || i == 14 || i == 16 || i == 17 || i == 21 || i == 23 || i == 24 || i == 29 || i == 32 || i == 35 || i == 53)
                                this.OrdersCount[i] = "0";
							else
								this.OrdersCount[i] = "10";
						}
						//if the level has a boss order, add node for boss attack interval
						if (i > 44 && i < 52 && first)
						{
							// The first flag makes sure this branch adds only one
							// BossAttackInterval, however many orders between 45 and 51 are
							// selected.
							first = false;
							myXML.Root.Add(new XElement("BossAttackInterval", bossAttackInterval));
						}
						Counters += this.OrdersCount[i];
						Counters += ",";
						if (i == 15)
						{
							//if the level is in a kind of Candybag level, add node for candybag Entry column
							myXML.Root.Add(new XElement("CandybagEntryCol", CandybagEntryCol));
						}
					}
				}
				// With no order selected, No becomes "0" and Orders[0] is switched on, so the
				// editor matches what was written; Counts falls back to "10".
				if (Values.Length > 0)
					Values = Values.Substring(0, Values.Length - 1);
				else
				{
					Values = "0";
					Orders[0] = true;
				}
				No.Value = Values;
				if (Counters.Length > 0)
					Counters = Counters.Substring(0, Counters.Length - 1);
				else
				{
					Counters = "10";
				}
				Counts.Value = Counters;
			}

            // Fill direction is written only when top fill is off. Bottom wins over left, and left
            // over right, giving "3", "4" or "2"; with none set, no element is written.
            if (!this.TopFill)
            {
                if (this.BottomFill || this.LeftFill || this.RightFill)
                {
                    if (this.BottomFill)
                    {
                        myXML.Root.Add(
                            new XElement("BoardFillDirection", "3")
                            );
                    }
                    else if (this.LeftFill)
                    {
                        myXML.Root.Add(
                            new XElement("BoardFillDirection", "4")
                            );
                    }
                    else if (this.RightFill)
                    {
                        myXML.Root.Add(
                            new XElement("BoardFillDirection", "2")
                            );
                    }

                }
            }
            // FromTop writes one entry per selected top slot to No, Counts, Interval and Column,
            // in index order. Defaults are stored back into the fields.
            if (this.fromTop)
			{
				XElement topBlock = new XElement("FromTop");
				myXML.Root.Add(topBlock);
				XElement No = new XElement("No");
				topBlock.Add(No);
				XElement Counts = new XElement("Counts");
				topBlock.Add(Counts);
				XElement interval = new XElement("Interval");
				topBlock.Add(interval);
				XElement column = new XElement("Column");
				topBlock.Add(column);
				XElement counter = new XElement("Counter");
				string topObj = string.Empty;
				string topCounts = string.Empty;
				string topInter = string.Empty;
                string topCounter = string.Empty;
                string topColumn = string.Empty;
				for (int i = 0; i < this.top.Count; i++)
				{
					if (this.top[i])
					{
						// Selected top slots also raise feature flags: slot 8 leads to BombCounter
						// and CounterObject, and slots 12 to 18 lead to ColorBlast. These sections
						// appear further down, so this loop must run first.
						if (i == 8)
							bombCounterObjectsUsed = true;
						else if (i == 9)
						{
						}
						else if (i == 10)
							extraMoveUsed = true;
						else if (i >= 12 && i <= 18)
							colorBlastObjectsUsed = true;
						else if (i == 35)
							negBugObjectsUsed = true;
						else if (i == 2)
							eggObjectsUsed = true;
						else if (i >= 19 && i <= 25)
							giftBlastObjectsUsed = true;
						else if (i == 32)
							colorGenObjectsUsed = true;
						else if (i >= 42 && i <= 47)
							moldObjectsUsed = true;
						else if (i == 49)
							pinataObjectsUsed = true;
						else if (i >= 54 && i <= 60)
							colorDiamondObjectsUsed = true;
                        // Counter values are collected only for slots 1 to 3, 12 to 31, 42 to 52
                        // and 54 to 61, with a default of "1". With slots 5 and 13 selected, No is
                        // "5,13" but Counter holds only slot 13's value, so Counter positions do
                        // not line up with No.
                        if (!(i >= 12 && i<= 31) && i != 52 && !(i >= 54 && i <= 61) && i != 1 && i != 2 && i != 3 && !(i >= 42 && i <= 47) && i != 48 && i != 49 && i != 50 && i != 51)
                        {
                        }
                        else
                        {
                            if (this.topCounter[i].Equals(string.Empty) || this.topCounter[i].Equals("0"))
                            {
                                this.topCounter[i] = "1";
                            }
                            topCounter = topCounter + this.topCounter[i];
                            topCounter = topCounter + ",";
                        }
                        topObj = topObj + i;
						topObj = topObj + ",";
						// An empty or "0" count becomes "3", and an empty or "0" interval becomes
						// "10".
						if (this.topCount[i].Equals(string.Empty) || this.topCount[i].Equals("0"))
						{
							this.topCount[i] = "3";
						}
						topCounts = topCounts + this.topCount[i];
						topCounts = topCounts + ",";
                        // Only an empty column becomes "-1", so a column typed as "0" is kept as
                        // column 0.
                        if (this.topColumn[i].Equals(string.Empty))
                        {
                            this.topColumn[i] = "-1";
                        }
                        topColumn = topColumn + this.topColumn[i];
                        topColumn = topColumn + ",";
                        if (this.topInterval[i].Equals(string.Empty) || this.topInterval[i].Equals("0"))
						{
							this.topInterval[i] = "10";
						}
						topInter = topInter + this.topInterval[i];
						topInter = topInter + ",";
					}
				}
				// With no slot selected, No becomes "0" and top[0] is set, and Counts, Column and
				// Interval fall back to "3", "-1" and "10".
				if (topObj.Length > 0)
					topObj = topObj.Substring(0, topObj.Length - 1);
				else
				{
					topObj = "0";
					top[0] = true;
				}
				No.Value = topObj;
				if (topCounts.Length > 0)
					topCounts = topCounts.Substring(0, topCounts.Length - 1);
				else
				{
					topCounts = "3";
				}
				Counts.Value = topCounts;

                if (topColumn.Length > 0)
                    topColumn = topColumn.Substring(0, topColumn.Length - 1);
                else
                {
                    topColumn = "-1";
                }
                column.Value = topColumn;


                if (topInter.Length > 0)
					topInter = topInter.Substring(0, topInter.Length - 1);
				else
				{
					topInter = "10";
				}
				interval.Value = topInter;

                // The Counter element is added only when at least one selected slot carried a
                // counter, so it is absent otherwise.
                if (topCounter.Length > 0)
                {
                    topCounter = topCounter.Substring(0, topCounter.Length - 1);
                    counter.Value = topCounter;
                    topBlock.Add(counter);
                }
			}
			
			// Empty star thresholds default to 1000, 2000 and 3000, which gives "1000,2000,3000".
			// The same string is copied into the variant files at the end.
			if(star1.Equals(string.Empty))
				star1 = "1000";
			if(star2.Equals(string.Empty))
				star2 = "2000";
			if(star3.Equals(string.Empty))
				star3 = "3000";
			myXML.Root.Element("Star").Value = star1 + "," + star2 + "," + star3;
			// An empty or "0" bomb counter defaults to "9".
			if(bombCounterObjectsUsed)
			{
				if(this.bombCounter.Equals(string.Empty) || this.bombCounter.Equals("0"))
				{
					this.bombCounter = "9";
				}
				myXML.Root.Add(
					new XElement("BombCounter", bombCounter)
					);
			}
			// Both bug sections depend on negBugObjectsUsed, which only top slot 35 raises.
			// eggPosAddMove is written only when set, and posBugMove defaults to "2".
			if(negBugObjectsUsed)
			{
				if(!this.eggPosAddMove.Equals(string.Empty) && !this.eggPosAddMove.Equals("0"))
				{
					myXML.Root.Add(
					new XElement("eggPosAddMove", eggPosAddMove)
					);
				}
				if(!this.posBugMove.Equals(string.Empty) && !this.posBugMove.Equals("0"))
				{
					myXML.Root.Add(
					new XElement("posBugMove", posBugMove)
					);
				}
				else
				{
					myXML.Root.Add(
					new XElement("posBugMove", "2")
					);
				}
			}
			// negBugMove defaults to "1" when empty or "0".
			if (negBugObjectsUsed)
			{
				if (!this.negBugMove.Equals(string.Empty) && !this.negBugMove.Equals("0"))
				{
					myXML.Root.Add(
					new XElement("negBugMove", negBugMove)
					);
				}
				else
				{
					myXML.Root.Add(
					new XElement("negBugMove", "1")
					);
				}
			}
			// A top spider spawn with a counter raises spiderBugObjectsUsed, so spiderBugMove
			// below is written too. Interval and add-move are added only when set. Without a
			// counter, SpiderFromTop is cleared and nothing is written.
			if (this.SpiderFromTop)
			{
				if (!this.topSpiderCounter.Equals(string.Empty) && !this.topSpiderCounter.Equals("0"))
				{
						spiderBugObjectsUsed = true;
						myXML.Root.Add(
						   new XElement("topSpiderCounter", this.topSpiderCounter)
							);
					if (!this.topSpiderInterval.Equals(string.Empty) && !this.topSpiderInterval.Equals("0"))
					{
						myXML.Root.Add(
						   new XElement("topSpiderInterval", this.topSpiderInterval)
							);
					}
					if (!this.topSpiderAddMove.Equals(string.Empty) && !this.topSpiderAddMove.Equals("0"))
					{
						myXML.Root.Add(
						   new XElement("topSpiderAddMove", this.topSpiderAddMove)
							);
					}
				}
				else
				{
					SpiderFromTop = false;
				}
			}
            // Raised by candy tags 51 or 53 or by the top spider spawn above; spiderBugMove
            // defaults to "1".
            if (spiderBugObjectsUsed)
            {
                if (!this.spiderMove.Equals(string.Empty) && !this.spiderMove.Equals("0"))
                {
                    myXML.Root.Add(
                    new XElement("spiderBugMove", spiderMove)
                    );
                }
                else
                {
                    myXML.Root.Add(
                    new XElement("spiderBugMove", "1")
                    );
                }
            }
            // colorGeneratorCount defaults to "1" when empty or "0".
            if (colorGenObjectsUsed)
			{
				if (!this.colorGeneratorCount.Equals(string.Empty) && !this.colorGeneratorCount.Equals("0"))
				{
					myXML.Root.Add(
					new XElement("colorGeneratorCount", colorGeneratorCount)
					);
				}
				else
				{
					myXML.Root.Add(
					new XElement("colorGeneratorCount", "1")
					);
				}
			}
			// The changeInSequence element and the colour list are written only when mold candy
			// tags or top slots 42 to 47 were found.
			if (moldObjectsUsed)
			{
				myXML.Root.Add(
						new XElement("changeInSequence", changeInSequence)
					);
				if (this.candyColorsToChange.Contains(true))
				{
					List<string> selectionDir = new List<string>();
					for(int i = 0; i < this.candyColorsToChange.Count; i++)
					{
						if (this.candyColorsToChange[i])
						{
							// Colours are written one-based, so selecting entries 0 and 2 gives
							// "1,3".
							selectionDir.Add((i+1).ToString());;							
						}
					}

					string optionsi = string.Empty;
					foreach (string option in selectionDir)
					{						
						optionsi = optionsi + option + ",";
					}					
					optionsi = optionsi.Substring(0, optionsi.Length - 1);
					myXML.Root.Add(
					new XElement("candyColorsToChange", optionsi)
					);
				}

			}

            
            // Seven top moving-object slots. Each selected slot writes its index, with count and
            // interval defaulting to "10"; these defaults are not stored back. The flag is cleared
            // when no slot is selected.
            if (this.MovingObjFromTop)
            {
                if (this.topMovingObj.Contains(true))
                {
                    string topMovObj = string.Empty;
                    string topMovObjCounter = string.Empty;
                    string topMovObjInterval = string.Empty;
                    string topMovObjAddMove = string.Empty;
                    
                    for (int counter = 0; counter < 7; counter++)
                    {
                        if (this.topMovingObj[counter])
                        {
                            topMovObj = topMovObj + counter + ",";

                            // Count and interval lists gain exactly one value per selected slot,
                            // so they stay aligned with topMovingObj.
                            if (!this.topMovingObjCount[counter].Equals(string.Empty) && !this.topMovingObjCount[counter].Equals("0"))
                            {
                                topMovObjCounter = topMovObjCounter + this.topMovingObjCount[counter] + ",";
                            }
                            else
                            {
                                topMovObjCounter = topMovObjCounter + "10" + ",";
                            }
                            if (!this.topMovingObjInterval[counter].Equals(string.Empty) && !this.topMovingObjInterval[counter].Equals("0"))
                            {
                                topMovObjInterval = topMovObjInterval + this.topMovingObjInterval[counter] + ",";
                            }
                            else
                            {
                                topMovObjInterval = topMovObjInterval + "10" + ",";
                            }
                            if (!this.topMovingObjAddMove.Equals(string.Empty) && !this.topMovingObjAddMove.Equals("0"))
                            {
                                topMovObjAddMove = topMovObjAddMove + this.topMovingObjAddMove[counter] + ",";
                            }
                        }
                    }
                    topMovObj = topMovObj.Substring(0, topMovObj.Length - 1);
                    topMovObjCounter = topMovObjCounter.Substring(0, topMovObjCounter.Length - 1);
                    topMovObjInterval = topMovObjInterval.Substring(0, topMovObjInterval.Length - 1);
                    topMovObjAddMove = topMovObjAddMove.Substring(0, topMovObjAddMove.Length - 1);
                    myXML.Root.Add(
                    new XElement("topMovingObj", topMovObj)
                    );
                    myXML.Root.Add(
                    new XElement("topMovingObjCounter", topMovObjCounter)
                    );
                    myXML.Root.Add(
                    new XElement("topMovingObjInterval", topMovObjInterval)
                    );
                    myXML.Root.Add(
                    new XElement("topMovingObjAddMove", topMovObjAddMove)
                    );
                }
                else
                {
                    this.MovingObjFromTop = false;
                }
            }
            // Bottom moving objects mirror the top steps with their own seven slots and element
            // names.
            if (this.MovingObjFromBottom)
            {
                if (this.bottomMovingObj.Contains(true))
                {
                    string bottomMovObj = string.Empty;
                    string bottomMovObjCounter = string.Empty;
                    string bottomMovObjInterval = string.Empty;
                    string bottomMovObjAddMove = string.Empty;

                    for (int counter = 0; counter < 7; counter++)
                    {
                        if (this.bottomMovingObj[counter])
                        {
                            bottomMovObj = bottomMovObj + counter + ",";

                            if (!this.bottomMovingObjCount[counter].Equals(string.Empty) && !this.bottomMovingObjCount[counter].Equals("0"))
                            {
                                bottomMovObjCounter = bottomMovObjCounter + this.bottomMovingObjCount[counter] + ",";
                            }
                            else
                            {
                                bottomMovObjCounter = bottomMovObjCounter + "10" + ",";
                            }
                            if (!this.bottomMovingObjInterval[counter].Equals(string.Empty) && !this.bottomMovingObjInterval[counter].Equals("0"))
                            {
                                bottomMovObjInterval = bottomMovObjInterval + this.bottomMovingObjInterval[counter] + ",";
                            }
                            else
                            {
                                bottomMovObjInterval = bottomMovObjInterval + "10" + ",";
                            }
                            if (!this.bottomMovingObjAddMove.Equals(string.Empty) && !this.bottomMovingObjAddMove.Equals("0"))
                            {
                                bottomMovObjAddMove = bottomMovObjAddMove + this.bottomMovingObjAddMove[counter] + ",";
                            }
                        }
                    }
                    bottomMovObj = bottomMovObj.Substring(0, bottomMovObj.Length - 1);
                    bottomMovObjCounter = bottomMovObjCounter.Substring(0, bottomMovObjCounter.Length - 1);
                    bottomMovObjInterval = bottomMovObjInterval.Substring(0, bottomMovObjInterval.Length - 1);
                    bottomMovObjAddMove = bottomMovObjAddMove.Substring(0, bottomMovObjAddMove.Length - 1);
                    myXML.Root.Add(
                    new XElement("bottomMovingObj", bottomMovObj)
                    );
                    myXML.Root.Add(
                    new XElement("bottomMovingObjCounter", bottomMovObjCounter)
                    );
                    myXML.Root.Add(
                    new XElement("bottomMovingObjInterval", bottomMovObjInterval)
                    );
                    myXML.Root.Add(
                    new XElement("bottomMovingObjAddMove", bottomMovObjAddMove)
                    );
                }
                else
                {
                    this.MovingObjFromBottom = false;
                }
            }




            // Entry and exit columns for moving objects are written whenever non-empty, whether or
            // not either moving-object flag is on.
            if (!this.movingObjTopExitCol.Equals(string.Empty))
            {
                myXML.Root.Add(
                new XElement("movingObjTopExitCol", movingObjTopExitCol)
                );
            }
            if (!this.movingObjBottomExitCol.Equals(string.Empty))
            {
                myXML.Root.Add(
                new XElement("movingObjBottomExitCol", movingObjBottomExitCol)
                );
            }

            if (!this.movingObjTopEntryCol.Equals(string.Empty))
            {
                myXML.Root.Add(
                new XElement("movingObjTopEntryCol", movingObjTopEntryCol)
                );
            }
            if (!this.movingObjBottomEntryCol.Equals(string.Empty))
            {
                myXML.Root.Add(
                new XElement("movingObjBottomEntryCol", movingObjBottomEntryCol)
                );
            }

            // onBoardReverseIds is written only when the feature is on and the id text is
            // non-empty.
            if (this.onBoardReverse)
            {
                if (!this.onBoardReverseIds.Equals(string.Empty))
                {
                    myXML.Root.Add(
                    new XElement("onBoardReverseIds", onBoardReverseIds)
                    );
                }
                
            }

            // Same index-and-probability steps as the mega-blast directions, with "-1"
            // placeholders stored back. After that, the per-colour counts for moves, HC, gifts and
            // time follow.
            if (this.PosBugProb && this.posBugSurprise.Contains(true))
            {

                List<string> selectionDir = new List<string>();
                List<string> selectionDirProb = new List<string>();
                for (int i = 0; i < this.posBugSurprise.Count; i++)
                {
                    if (this.posBugSurprise[i])
                    {
                        selectionDir.Add(i.ToString());

                        if (this.posBugSurpriseProb[i] == null || this.posBugSurpriseProb[i] == string.Empty)
                        {
                            posBugSurpriseProb[i] = "-1";
                        }

                        selectionDirProb.Add(this.posBugSurpriseProb[i]);
                    }
                }

                string optionsi = string.Empty;
                string optionsProb = string.Empty;
                foreach (string option in selectionDir)
                {
                    optionsi = optionsi + option + ",";
                }

                foreach (string option in selectionDirProb)
                {
                    optionsProb = optionsProb + option + ",";
                }

                optionsi = optionsi.Substring(0, optionsi.Length - 1);
                optionsProb = optionsProb.Substring(0, optionsProb.Length - 1);
                myXML.Root.Add(
                new XElement("PosBugSurprise", optionsi)
                );

                myXML.Root.Add(
                new XElement("PosBugSurpriseProb", optionsProb)
                );
                // Each per-colour count element is left out when its field is "-1", so only
                // configured colours appear.
                if (this.normalMoveCount != "-1")
                {
                    myXML.Root.Add(
                new XElement("normalMoveCount", this.normalMoveCount)
                );
                }
                if (this.blueMoveCount != "-1")
                {
                    myXML.Root.Add(
                   new XElement("blueMoveCount", this.blueMoveCount)
                   );
                }
                if (this.orangeMoveCount != "-1")
                {
                    myXML.Root.Add(
                   new XElement("orangeMoveCount", this.orangeMoveCount)
                   );
                }
                if (this.purpleMoveCount != "-1")
                {
                    myXML.Root.Add(
                   new XElement("purpleMoveCount", this.purpleMoveCount)
                   );
                }
                if (this.yellowMoveCount != "-1")
                {
                    myXML.Root.Add(
                   new XElement("yellowMoveCount", this.yellowMoveCount)
                   );
                }
                if (this.greenMoveCount != "-1")
                {
                    myXML.Root.Add(
                   new XElement("greenMoveCount", this.greenMoveCount)
                   );
                }
                if (this.redMoveCount != "-1")
                {
                    myXML.Root.Add(
                   new XElement("redMoveCount", this.redMoveCount)
                   );
                }

                if (this.pinkMoveCount != "-1")
                {
                    myXML.Root.Add(
                   new XElement("pinkMoveCount", this.pinkMoveCount)
                   );
                }

                if (this.normalHcCount != "-1")
                {
                    myXML.Root.Add(
                new XElement("normalHcCount", this.normalHcCount)
                );
                }
                if (this.blueHcCount != "-1")
                {
                    myXML.Root.Add(
                   new XElement("blueHcCount", this.blueHcCount)
                   );
                }
                if (this.orangeHcCount != "-1")
                {
                    myXML.Root.Add(
                   new XElement("orangeHcCount", this.orangeHcCount)
                   );
                }
                if (this.purpleHcCount != "-1")
                {
                    myXML.Root.Add(
                   new XElement("purpleHcCount", this.purpleHcCount)
                   );
                }
                if (this.yellowHcCount != "-1")
                {
                    myXML.Root.Add(
                   new XElement("yellowHcCount", this.yellowHcCount)
                   );
                }
                if (this.greenHcCount != "-1")
                {
                    myXML.Root.Add(
                   new XElement("greenHcCount", this.greenHcCount)
                   );
                }
                if (this.redHcCount != "-1")
                {
                    myXML.Root.Add(
                   new XElement("redHcCount", this.redHcCount)
                   );
                }

                if (this.pinkHcCount != "-1")
                {
                    myXML.Root.Add(
                   new XElement("pinkHcCount", this.pinkHcCount)
                   );
                }

                if (this.normalGiftCount != "-1")
                {
                    myXML.Root.Add(
                        new XElement("normalGiftCount", this.normalGiftCount)
                        );
                }
                if (this.blueGiftCount != "-1")
                {
                    myXML.Root.Add(
                       new XElement("blueGiftCount", this.blueGiftCount)
                       );
                }
                if (this.orangeGiftCount != "-1")
                {
                    myXML.Root.Add(
                       new XElement("orangeGiftCount", this.orangeGiftCount)
                       );
                }
                if (this.purpleGiftCount != "-1")
                {
                    myXML.Root.Add(
                       new XElement("purpleGiftCount", this.purpleGiftCount)
                       );
                }
                if (this.yellowGiftCount != "-1")
                {
                    myXML.Root.Add(
                       new XElement("yellowGiftCount", this.yellowGiftCount)
                       );
                }
                if (this.greenGiftCount != "-1")
                {
                    myXML.Root.Add(
                       new XElement("greenGiftCount", this.greenGiftCount)
                       );
                }
                if (this.redGiftCount != "-1")
                {
                    myXML.Root.Add(
                       new XElement("redGiftCount", this.redGiftCount)
                       );
                }

                if (this.pinkGiftCount != "-1")
                {
                    myXML.Root.Add(
                       new XElement("pinkGiftCount", this.pinkGiftCount)
                       );
                }

                if (this.normalTimeCount != "-1")
                {
                    myXML.Root.Add(
                        new XElement("normalTimeCount", this.normalTimeCount)
                        );
                }
                if (this.blueTimeCount != "-1")
                {
                    myXML.Root.Add(
                       new XElement("blueTimeCount", this.blueTimeCount)
                       );
                }
                if (this.orangeTimeCount != "-1")
                {
                    myXML.Root.Add(
                       new XElement("orangeTimeCount", this.orangeTimeCount)
                       );
                }
                if (this.purpleTimeCount != "-1")
                {
                    myXML.Root.Add(
                       new XElement("purpleTimeCount", this.purpleTimeCount)
                       );
                }
                if (this.yellowTimeCount != "-1")
                {
                    myXML.Root.Add(
                       new XElement("yellowTimeCount", this.yellowTimeCount)
                       );
                }
                if (this.greenTimeCount != "-1")
                {
                    myXML.Root.Add(
                       new XElement("greenTimeCount", this.greenTimeCount)
                       );
                }
                if (this.redTimeCount != "-1")
                {
                    myXML.Root.Add(
                       new XElement("redTimeCount", this.redTimeCount)
                       );
                }

                if (this.pinkTimeCount != "-1")
                {
                    myXML.Root.Add(
                       new XElement("pinkTimeCount", this.pinkTimeCount)
                       );
                }
            }

            // Spider surprise options use the same index-and-probability steps, with empty
            // probabilities stored back as "-1".
            if (this.spiderProb && this.spiderSurprise.Contains(true))
            {

                List<string> selectionDir = new List<string>();
                List<string> selectionDirProb = new List<string>();
                for (int i = 0; i < this.spiderSurprise.Count; i++)
                {
                    if (this.spiderSurprise[i])
                    {
                        selectionDir.Add(i.ToString());

                        if (this.spiderSurpriseProb[i] == null || this.spiderSurpriseProb[i] == string.Empty)
                        {
                            spiderSurpriseProb[i] = "-1";
                        }
                        selectionDirProb.Add(this.spiderSurpriseProb[i]);
                    }
                }

                string optionsi = string.Empty;
                string optionsProb = string.Empty;
                foreach (string option in selectionDir)
                {
                    optionsi = optionsi + option + ",";
                }

                foreach (string option in selectionDirProb)
                {
                    optionsProb = optionsProb + option + ",";
                }

                optionsi = optionsi.Substring(0, optionsi.Length - 1);
                optionsProb = optionsProb.Substring(0, optionsProb.Length - 1);
                myXML.Root.Add(
                new XElement("spiderSurprise", optionsi)
                );

                myXML.Root.Add(
                new XElement("spiderSurpriseProb", optionsProb)
                );
            }


            // boss1 wins over boss2, and boss2 over boss3. The chosen lists are copied with new
            // List, so the "-1" placeholders filled below change only the copies, not the editor
            // fields. With no boss active, the lists stay empty and nothing is written.
            if (this.BossAttackProb)
            {
                List<bool> bossList = new List<bool>();
                List<string> bossListProb = new List<string>();
                if (boss1)
                {
                    bossList = new List<bool>(this.boss1AttacksList);
                    bossListProb = new List<string>(this.boss1AttacksListProb);
                }
                else if (boss2)
                {
                    bossList = new List<bool>(this.boss2AttacksList);
                    bossListProb = new List<string>(this.boss2AttacksListProb);
                }
                else if (boss3)
                {
                    bossList = new List<bool>(this.boss3AttacksList);
                    bossListProb = new List<string>(this.boss3AttacksListProb);
                }

                if (bossList.Contains(true))
                {

                    List<string> selectionDir = new List<string>();
                    List<string> selectionDirProb = new List<string>();
                    for (int i = 0; i < bossList.Count; i++)
                    {
                        if (bossList[i])
                        {
                            selectionDir.Add(i.ToString());

                            if (bossListProb[i] == null || bossListProb[i] == string.Empty)
                            {
                                bossListProb[i] = "-1";
                            }

                            selectionDirProb.Add(bossListProb[i]);
                        }
                    }

                    string optionsi = string.Empty;
                    string optionsProb = string.Empty;
                    foreach (string option in selectionDir)
                    {
                        optionsi = optionsi + option + ",";
                    }

                    foreach (string option in selectionDirProb)
                    {
                        optionsProb = optionsProb + option + ",";
                    }

                    optionsi = optionsi.Substring(0, optionsi.Length - 1);
                    optionsProb = optionsProb.Substring(0, optionsProb.Length - 1);
                    myXML.Root.Add(
                    new XElement("bossAttacksList", optionsi)
                    );

                    myXML.Root.Add(
                    new XElement("bossAttacksListProb", optionsProb)
                    );

                }

            }

            // Negative bug surprise options, followed by the frog move count and per-colour lock
            // counts, each left out when "-1".
            if (this.NegBugProb && this.negBugSurprise.Contains(true))
            {

                List<string> selectionDir = new List<string>();
                List<string> selectionDirProb = new List<string>();
                for (int i = 0; i < this.negBugSurprise.Count; i++)
                {
                    if (this.negBugSurprise[i])
                    {
                        selectionDir.Add(i.ToString());
                        if (this.negBugSurpriseProb[i] == null || this.negBugSurpriseProb[i] == string.Empty)
                        {
                            negBugSurpriseProb[i] = "-1";
                        }
                        selectionDirProb.Add(this.negBugSurpriseProb[i]);
                    }
                }

                string optionsi = string.Empty;
                string optionsProb = string.Empty;
                foreach (string option in selectionDir)
                {
                    optionsi = optionsi + option + ",";
                }

                foreach (string option in selectionDirProb)
                {
                    optionsProb = optionsProb + option + ",";
                }

                optionsi = optionsi.Substring(0, optionsi.Length - 1);
                optionsProb = optionsProb.Substring(0, optionsProb.Length - 1);
                myXML.Root.Add(
                new XElement("NegBugSurprise", optionsi)
                );

                myXML.Root.Add(
                new XElement("NegBugSurpriseProb", optionsProb)
                );

                if (this.frogMoveCount != "-1")
                {
                    myXML.Root.Add(
                        new XElement("frogMoveCount", this.frogMoveCount)
                        );
                }

                if (this.normalLockCount != "-1")
                {
                    myXML.Root.Add(
                new XElement("normalLockCount", this.normalLockCount)
                );
                }
                if (this.blueLockCount != "-1")
                {
                    myXML.Root.Add(
                   new XElement("blueLockCount", this.blueLockCount)
                   );
                }
                if (this.orangeLockCount != "-1")
                {
                    myXML.Root.Add(
                   new XElement("orangeLockCount", this.orangeLockCount)
                   );
                }
                if (this.purpleLockCount != "-1")
                {
                    myXML.Root.Add(
                   new XElement("purpleLockCount", this.purpleLockCount)
                   );
                }
                if (this.yellowLockCount != "-1")
                {
                    myXML.Root.Add(
                   new XElement("yellowLockCount", this.yellowLockCount)
                   );
                }
                if (this.greenLockCount != "-1")
                {
                    myXML.Root.Add(
                   new XElement("greenLockCount", this.greenLockCount)
                   );
                }
                if (this.redLockCount != "-1")
                {
                    myXML.Root.Add(
                   new XElement("redLockCount", this.redLockCount)
                   );
                }

                if (this.pinkLockCount != "-1")
                {
                    myXML.Root.Add(
                   new XElement("pinkLockCount", this.pinkLockCount)
                   );
                }

            }
            // Power block slots map to ids: 0 to "1", 1 to "2", 2 to "3", 3 to "4", 4 to "9", and
            // both 5 and 6 to "11". Slots 5 and 6 also raise colorBlastObjectsUsed, which is why
            // this section runs before ColorBlast is written.
            if (this.powerBlockPowerList.Contains(true))
            {

                List<string> selectionDir = new List<string>();
                List<string> selectionDirProb = new List<string>();
                for (int i = 0; i < this.powerBlockPowerList.Count; i++)
                {
                    if (this.powerBlockPowerList[i])
                    {
                        if (i == 0){
                            selectionDir.Add("1");
                        }
                        else if (i == 1)
                        {
                            selectionDir.Add("2");
                        }
                        else if (i == 2)
                        {
                            selectionDir.Add("3");
                        }
                        else if (i == 3)
                        {
                            selectionDir.Add("4");
                        }
                        else if (i == 4)
                        {
                            selectionDir.Add("9");
                        }
                        else if (i == 5)
                        {
                            colorBlastObjectsUsed = true;
                            selectionDir.Add("11");
                        }
                        else if (i == 6)
                        {
                            colorBlastObjectsUsed = true;
                            selectionDir.Add("11");
                        }
                        if (this.powerBlockPowerProb[i] == null || this.powerBlockPowerProb[i] == string.Empty)
                        {
                            powerBlockPowerProb[i] = "-1";
                        }
                        selectionDirProb.Add(this.powerBlockPowerProb[i]);
                    }
                }

                string optionsi = string.Empty;
                string optionsProb = string.Empty;
                foreach (string option in selectionDir)
                {
                    optionsi = optionsi + option + ",";
                }

                foreach (string option in selectionDirProb)
                {
                    optionsProb = optionsProb + option + ",";
                }
                if (optionsi.Length > 0)
                {
                    optionsi = optionsi.Substring(0, optionsi.Length - 1);
                    optionsProb = optionsProb.Substring(0, optionsProb.Length - 1);
                    myXML.Root.Add(
                    new XElement("PowerblockPowerList", optionsi)
                    );

                    myXML.Root.Add(
                    new XElement("PowerblockPowerProb", optionsProb)
                    );
                }

            }

            // Position-area powers map slots 0 to 3 to ids "1" to "4", each with its probability
            // at the same position.
            if (this.PosAreaPowerList.Contains(true))
            {

                List<string> selectionDir = new List<string>();
                List<string> selectionDirProb = new List<string>();
                for (int i = 0; i < this.PosAreaPowerList.Count; i++)
                {
                    if (this.PosAreaPowerList[i])
                    {
                        if (i == 0)
                        {
                            selectionDir.Add("1");
                        }
                        else if (i == 1)
                        {
                            selectionDir.Add("2");
                        }
                        else if (i == 2)
                        {
                            selectionDir.Add("3");
                        }
                        else if (i == 3)
                        {
                            selectionDir.Add("4");
                        }
                        if (this.PosAreaPowerProb[i] == null || this.PosAreaPowerProb[i] == string.Empty)
                        {
                            PosAreaPowerProb[i] = "-1";
                        }
                        selectionDirProb.Add(this.PosAreaPowerProb[i]);
                    }
                }

                string optionsi = string.Empty;
                string optionsProb = string.Empty;
                foreach (string option in selectionDir)
                {
                    optionsi = optionsi + option + ",";
                }

                foreach (string option in selectionDirProb)
                {
                    optionsProb = optionsProb + option + ",";
                }

                optionsi = optionsi.Substring(0, optionsi.Length - 1);
                optionsProb = optionsProb.Substring(0, optionsProb.Length - 1);
                myXML.Root.Add(
                new XElement("PosAreaPowerList", optionsi)
                );

                myXML.Root.Add(
                new XElement("PosAreaPowerProb", optionsProb)
                );

            }

            // Raised by candy tags 21 to 27, by top slots 12 to 18 or by power block slots 5 and
            // 6. An empty or "0" count defaults to "5".
            if (colorBlastObjectsUsed)
			{		
				if(this.colorBlastCount.Equals(string.Empty) || this.colorBlastCount.Equals("0"))
				{
					this.colorBlastCount = "5";
				}
				myXML.Root.Add(
					new XElement("ColorBlast", colorBlastCount)
					);
			}
			// Thirty mold candy id slots are joined with ";", skipping empty ones, so "a", "" and
			// "b" give "a;b". This happens whether or not mold objects are used.
			string moldCandyId = string.Empty;
			for (int counter = 0; counter < 30; counter++)
			{
				if (this.moldCandyId[counter] != string.Empty){
					moldCandyId = moldCandyId + this.moldCandyId[counter];
					moldCandyId = moldCandyId + ";";
				}
			}

			if (moldCandyId.Length > 0)
			{
				moldCandyId = moldCandyId.Substring(0, moldCandyId.Length - 1);
				myXML.Root.Add(
					new XElement("moldCandyId", moldCandyId)
					);
			}

            // Multi-colour candy ids use the same 30-slot ";" join.
            string multiColorCandyId = string.Empty;
            for (int counter = 0; counter < 30; counter++)
            {
                if (this.multiColorCandyId[counter] != string.Empty)
                {
                    multiColorCandyId = multiColorCandyId + this.multiColorCandyId[counter];
                    multiColorCandyId = multiColorCandyId + ";";
                }
            }

            if (multiColorCandyId.Length > 0)
            {
                multiColorCandyId = multiColorCandyId.Substring(0, multiColorCandyId.Length - 1);
                myXML.Root.Add(
                    new XElement("multiColorCandyId", multiColorCandyId)
                    );
            }
            // The gift blast count defaults to "5", and onBoardPowerProb is always written with
            // it. Gift surprise slots 0 to 3 map to ids "1" to "4".
            if (giftBlastObjectsUsed)
			{
				if (this.giftCount.Equals(string.Empty) || this.giftCount.Equals("0"))
				{
					this.giftCount = "5";
				}
				myXML.Root.Add(
					new XElement("GiftBlast", giftCount)
					);
				myXML.Root.Add(
					   new XElement("onBoardPowerProb", this.onBoardPowerProb)
						);
				if (this.powerList.Contains(true))
				{

					List<string> selectionDir = new List<string>();
					List<string> selectionDirProb = new List<string>();
					for (int i = 0; i < this.powerList.Count; i++)
					{
						if (this.powerList[i])
						{
							if (i == 0)
							{
								selectionDir.Add("1");
							}
							else if (i == 1)
							{
								selectionDir.Add("2");
							}
							else if (i == 2)
							{
								selectionDir.Add("3");
							}
							else if (i == 3)
							{
								selectionDir.Add("4");
							}
							if (this.powerProb[i] == null || this.powerProb[i] == string.Empty)
							{
								powerProb[i] = "-1";
							}
							selectionDirProb.Add(this.powerProb[i]);
						}
					}

					string optionsi = string.Empty;
					string optionsProb = string.Empty;
					foreach (string option in selectionDir)
					{
						optionsi = optionsi + option + ",";
					}

					foreach (string option in selectionDirProb)
					{
						optionsProb = optionsProb + option + ",";
					}

					optionsi = optionsi.Substring(0, optionsi.Length - 1);
					optionsProb = optionsProb.Substring(0, optionsProb.Length - 1);
					myXML.Root.Add(
					new XElement("GiftSurprisePowerList", optionsi)
					);

					myXML.Root.Add(
					new XElement("GiftSurprisePowerProb", optionsProb)
					);

				}
			}
			// Egg objects write onBoardPowers when it is set, plus the power generator list with
			// slots 0 to 3 mapped to "1" to "4".
			if(eggObjectsUsed)
			{
				
				if(!this.onBoardPowers.Equals(string.Empty))
				{
                    myXML.Root.Add(
                    new XElement("onBoardPowers", onBoardPowers)
						);
				}
				if(this.powerGeneratorPowerList.Contains(true))
				{

					List<string> selectionDir = new List<string>();
					List<string> selectionDirProb = new List<string>();
					for(int i = 0; i < this.powerGeneratorPowerList.Count; i++)
					{
						if (this.powerGeneratorPowerList[i])
						{
							if (i == 0){
								selectionDir.Add("1");
							}
							else if (i == 1)
							{
								selectionDir.Add("2");
							}
							else if (i == 2)
							{
								selectionDir.Add("3");
							}
							else if (i == 3)
							{
								selectionDir.Add("4");
							}
							if (this.powerGeneratorPowerProb[i] == null || this.powerGeneratorPowerProb[i] == string.Empty)
							{
								powerGeneratorPowerProb[i] = "-1";
							}
							selectionDirProb.Add(this.powerGeneratorPowerProb[i]);
						}
					}

					string optionsi = string.Empty;
					string optionsProb = string.Empty;
					foreach (string option in selectionDir)
					{
						optionsi = optionsi + option + ",";
					}

					foreach (string option in selectionDirProb)
					{
						optionsProb = optionsProb + option + ",";
					}

					optionsi = optionsi.Substring(0, optionsi.Length - 1);
					optionsProb = optionsProb.Substring(0, optionsProb.Length - 1);
					myXML.Root.Add(
					new XElement("powerGeneratorPowerList", optionsi)
					);

					myXML.Root.Add(
					new XElement("powerGeneratorPowerProb", optionsProb)
					);

				}
			}
			// Worms write on-board and from-top power lists, with slots 0 to 3 mapped to "1" to
			// "4" and "-1" placeholders stored back. onBoardWormProb is added when non-empty.
			if (wormObjectsUsed)
			{
				if (this.wormOnBoardList.Contains(true))
				{
					List<string> selectionDir = new List<string>();
					List<string> selectionDirProb = new List<string>();
					for (int i = 0; i < this.wormOnBoardList.Count; i++)
					{
						if (this.wormOnBoardList[i])
						{
							if (i == 0)
							{
								selectionDir.Add("1");
							}
							else if (i == 1)
							{
								selectionDir.Add("2");
							}
							else if (i == 2)
							{
								selectionDir.Add("3");
							}
							else if (i == 3)
							{
								selectionDir.Add("4");
							}
							if (this.wormOnBoardProb[i] == null || this.wormOnBoardProb[i] == string.Empty)
							{
								this.wormOnBoardProb[i] = "-1";
							}
							selectionDirProb.Add(this.wormOnBoardProb[i]);
						}
					}

					string optionsi = string.Empty;
					string optionsProb = string.Empty;
					foreach (string option in selectionDir)
					{
						optionsi = optionsi + option + ",";
					}

					foreach (string option in selectionDirProb)
					{
						optionsProb = optionsProb + option + ",";
					}

					optionsi = optionsi.Substring(0, optionsi.Length - 1);
					optionsProb = optionsProb.Substring(0, optionsProb.Length - 1);
					myXML.Root.Add(
					new XElement("wormOnBoardList", optionsi)
					);

					myXML.Root.Add(
					new XElement("wormOnBoardProb", optionsProb)
					);
				}

				if (this.wormFromTopList.Contains(true))
				{
					List<string> selectionDir = new List<string>();
					List<string> selectionDirProb = new List<string>();
					for (int i = 0; i < this.wormFromTopList.Count; i++)
					{
						if (this.wormFromTopList[i])
						{
							if (i == 0)
							{
								selectionDir.Add("1");
							}
							else if (i == 1)
							{
								selectionDir.Add("2");
							}
							else if (i == 2)
							{
								selectionDir.Add("3");
							}
							else if (i == 3)
							{
								selectionDir.Add("4");
							}
							if (this.wormFromTopProb[i] == null || this.wormFromTopProb[i] == string.Empty)
							{
								this.wormFromTopProb[i] = "-1";
							}
							selectionDirProb.Add(this.wormFromTopProb[i]);
						}
					}

					string optionsi = string.Empty;
					string optionsProb = string.Empty;
					foreach (string option in selectionDir)
					{
						optionsi = optionsi + option + ",";
					}

					foreach (string option in selectionDirProb)
					{
						optionsProb = optionsProb + option + ",";
					}

					optionsi = optionsi.Substring(0, optionsi.Length - 1);
					optionsProb = optionsProb.Substring(0, optionsProb.Length - 1);
					myXML.Root.Add(
					new XElement("wormFromTopList", optionsi)
					);

					myXML.Root.Add(
					new XElement("wormFromTopProb", optionsProb)
					);
				}
				if(!this.onBoardWormProb.Equals(string.Empty))
				{
					myXML.Root.Add(
						new XElement("onBoardWormProb", this.onBoardWormProb)
						);
				}
			}
			
			// The same flag that wrote BombCounter also writes CounterObject, which defaults to
			// "5".
			if(bombCounterObjectsUsed)
			{
				
				if(this.counterObjCount.Equals(string.Empty) || this.counterObjCount.Equals("0"))
				{
					this.counterObjCount = "5";
				}
				myXML.Root.Add(
					new XElement("CounterObject", counterObjCount)
					);
			}
			// An empty or "0" diamond count is stored as empty and written as an empty
			// ColorDiamond element. The exit column is always written alongside. Top slots 54 to
			// 60 raise this flag.
			if (colorDiamondObjectsUsed)
			{
				if (this.colorDiamondCount.Equals(string.Empty) || this.colorDiamondCount.Equals("0"))
				{
					this.colorDiamondCount = string.Empty;
					
				}
				myXML.Root.Add(
					new XElement("ColorDiamond", colorDiamondCount)
					);
				myXML.Root.Add(
					new XElement("ColorDiamondExitCol", this.diamondExitCol)
					);
			}
			// Candy tag 17 raises this flag, and the lock counter defaults to "1".
			if (lockObjectsUsed)
			{
				if (this.lockCounter.Equals(string.Empty) || this.lockCounter.Equals("0"))
				{
					lockCounter = "1";
				}
				myXML.Root.Add(
					new XElement("LockCounter", lockCounter)
					);
			}
			// Extra time (candy tag 16) and extra moves (candy tag 18 or top slot 10) each default
			// to "5".
			if (extraTimeUsed)
			{
				if (this.extraTime.Equals(string.Empty) || this.extraTime.Equals("0"))
				{
					this.extraTime = "5";
				}
				myXML.Root.Add(
					new XElement("TimeAddValue", extraTime)
					);
			}
			if (extraMoveUsed)
			{
				if (this.extraMove.Equals(string.Empty) || this.extraMove.Equals("0"))
				{
					this.extraMove = "5";
				}
				myXML.Root.Add(
					new XElement("MoveAddValue", extraMove)
					);
			}

			// Only selected rows inside NoOfRows are written, each with its direction and its
			// interval. Rows 1 and 3 selected give RowId "1,3".
			if (swipeRow)
			{
				string SwipeRowCounter = string.Empty;
				string Direction = string.Empty;
				string Interval = string.Empty;
				for (int counter = 0; counter < swipeRowId.Count; counter++)
				{
					if (swipeRowId[counter] && counter < int.Parse(NoOfRows))
					{
						SwipeRowCounter = SwipeRowCounter + counter;
						SwipeRowCounter = SwipeRowCounter + ",";
							// An empty or "0" interval becomes "10" and is stored back into the
							// field.
							if(this.swipeRowInterval[counter].Equals(string.Empty) || this.swipeRowInterval[counter].Equals("0"))
							{
								this.swipeRowInterval[counter] = "10";
							}
							Direction = Direction + this.swipeRowDirection[counter];
							Direction = Direction + ",";
							Interval = Interval + this.swipeRowInterval[counter];
							Interval = Interval + ",";
					}
				}
				// With no row kept, RowId becomes "0", swipeRowId[0] is set, and Direction and
				// Interval fall back to "0" and "10".
				if (SwipeRowCounter.Length > 0){
					SwipeRowCounter = SwipeRowCounter.Substring(0, SwipeRowCounter.Length - 1);
				}
				else{
					SwipeRowCounter = "0";
					swipeRowId[0] = true;
				}
				if (Direction.Length > 0){
					Direction = Direction.Substring(0, Direction.Length - 1);
				}
				else{
					Direction = "0";
				}
				if (Interval.Length > 0){
					Interval = Interval.Substring(0, Interval.Length - 1);
				}
				else{
					Interval = "10";
				}				
				XElement swipe = new XElement("SwipeRow", 
					new XElement("RowId", SwipeRowCounter),
					new XElement("Direction", Direction),
					new XElement("Interval", Interval)
					);
				myXML.Root.Add(swipe);
			}
			// Column swipes mirror row swipes, bounded by NoOfColumns and using swipeColId[0] as
			// the fallback.
			if (swipeCol)
			{
				string SwipeColCounter = string.Empty;
				string Direction = string.Empty;
				string Interval = string.Empty;
				for (int counter = 0; counter < swipeColId.Count; counter++)
				{
					if (swipeColId[counter] && counter < int.Parse(NoOfColumns))
					{
						SwipeColCounter = SwipeColCounter + counter;
						SwipeColCounter = SwipeColCounter + ",";
						if(this.swipeColInterval[counter].Equals(string.Empty) || this.swipeColInterval[counter].Equals("0"))
						{
							this.swipeColInterval[counter] = "10";
						}
						Direction = Direction + this.swipeColDirection[counter];
						Direction = Direction + ",";
						Interval = Interval + this.swipeColInterval[counter];
						Interval = Interval + ",";
					}
				}

				if (SwipeColCounter.Length > 0){
					SwipeColCounter = SwipeColCounter.Substring(0, SwipeColCounter.Length - 1);
				}
				else{
					SwipeColCounter = "0";
					swipeColId[0] = true;
				}
				if (Direction.Length > 0){
					Direction = Direction.Substring(0, Direction.Length - 1);
				}
				else{
					Direction = "0";
				}
				if (Interval.Length > 0){
					Interval = Interval.Substring(0, Interval.Length - 1);
				}
				else{
					Interval = "10";
				}				
				XElement swipe = new XElement("SwipeCol", 
					new XElement("ColId", SwipeColCounter),
					new XElement("Direction", Direction),
					new XElement("Interval", Interval)
					);
				myXML.Root.Add(swipe);
			}
			// SwipeMode is "0" when MovingMode is set, otherwise "1", and is written only when
			// rows or columns swipe.
			if(swipeRow || swipeCol)
			{
				if(this.MovingMode)
				{
					myXML.Root.Add(
					new XElement("SwipeMode", "0")
					);
				}
				else
				{
					myXML.Root.Add(
					new XElement("SwipeMode", "1")
					);
				}
			}
			// A stick pair is written only when all four of its cell ids are set, none of them
			// "-1".
			for (int counter = 0; counter < stickBlock1RowId.Count; counter++)
			{
				if (
					stickBlock1RowId[counter] != "-1" && 
					stickBlock1ColId[counter] != "-1" && 
					stickBlock2RowId[counter] != "-1" && 
					stickBlock2ColId[counter] != "-1"
					)
				{
					// On multi-board levels the grid bounds check is skipped. Otherwise both cells
					// must lie inside NoOfRows by NoOfColumns, and the ids must be numeric for
					// int.Parse.
					if( (MultiBoardValue > 1)
						|| 
						(int.Parse(stickBlock1RowId[counter]) < int.Parse(NoOfRows) 
						&& int.Parse(stickBlock2RowId[counter]) < int.Parse(NoOfRows)
						&& int.Parse(stickBlock1ColId[counter]) < int.Parse(NoOfColumns)
						&& int.Parse(stickBlock2ColId[counter]) < int.Parse(NoOfColumns))
						)
					{
						XElement stick = new XElement("Stick");

						stick.Add(
						new XElement("Block1Row", stickBlock1RowId[counter]),
						new XElement("Block1Col", stickBlock1ColId[counter]),
						new XElement("Block2Row", stickBlock2RowId[counter]),
						new XElement("Block2Col", stickBlock2ColId[counter]),
						new XElement("IsBreakable", isStickBreakable[counter].ToString())
						);
						// Count is added only for breakable sticks.
						if(this.isStickBreakable[counter])
						{
							stick.Add(
							new XElement("Count", stickBreakCount[counter])
							);
						}
						myXML.Root.Add(
							stick
						);
					}
				}
			}
			// Author is written for every level.
			myXML.Root.Add(
				new XElement("Author", author)
				);
			// Both the file save and the variant updates happen only when a level name is set;
			// otherwise the built document is dropped.
			if (!UserProfile.LevelName.Equals(string.Empty))
			{

				// For a base name without "_", each existing variant file with suffix _1, _SP,
				// _SPL, _MP, _M, _EM or _H gets its Star element replaced and is saved in place;
				// nothing else in it changes. LevelName "12" updates "Level-12_SP.xml" if present.
				if (!UserProfile.LevelName.Contains("_"))
				{
					bool doesFileExist = fileExists("/Level-" + UserProfile.LevelName + "_1.xml");

					if (doesFileExist)
					{
						// The variant is loaded from Application.persistentDataPath under the same
						// name that was checked, and it must contain a Star element.
						XDocument myDocXML = XDocument.Load(Application.persistentDataPath + "/Level-" + UserProfile.LevelName + "_1.xml");  
						myDocXML.Root.Element("Star").Value = star1 + "," + star2 + "," + star3;						
						myDocXML.Save(Application.persistentDataPath + "/Level-" + UserProfile.LevelName + "_1.xml");
					}

					bool doesFileExist1 = fileExists("/Level-" + UserProfile.LevelName + "_SP.xml");
					if (doesFileExist1)
					{
						XDocument myDocXML = XDocument.Load(Application.persistentDataPath + "/Level-" + UserProfile.LevelName + "_SP.xml");
						myDocXML.Root.Element("Star").Value = star1 + "," + star2 + "," + star3;
						myDocXML.Save(Application.persistentDataPath + "/Level-" + UserProfile.LevelName + "_SP.xml");
					}    

					bool doesFileExist2 = fileExists("/Level-" + UserProfile.LevelName + "_SPL.xml");
					if(doesFileExist2)
					{
						XDocument myDocXML = XDocument.Load(Application.persistentDataPath + "/Level-" + UserProfile.LevelName + "_SPL.xml");
                        myDocXML.Root.Element("Star").Value = star1 + "," + star2 + "," + star3;
                        myDocXML.Save(Application.persistentDataPath + "/Level-" + UserProfile.LevelName + "_SPL.xml");
					}

					bool doesFileExisttime = fileExists("/Level-" + UserProfile.LevelName + "_MP.xml");
					if (doesFileExisttime)
					{
						XDocument myDocXML = XDocument.Load(Application.persistentDataPath + "/Level-" + UserProfile.LevelName + "_MP.xml");
						myDocXML.Root.Element("Star").Value = star1 + "," + star2 + "," + star3;
						myDocXML.Save(Application.persistentDataPath + "/Level-" + UserProfile.LevelName + "_MP.xml");
					}


					bool doesFileExist3 = fileExists("/Level-" + UserProfile.LevelName + "_M.xml");
					if (doesFileExist3)
					{
						XDocument myDocXML = XDocument.Load(Application.persistentDataPath + "/Level-" + UserProfile.LevelName + "_M.xml");
						myDocXML.Root.Element("Star").Value = star1 + "," + star2 + "," + star3;
						myDocXML.Save(Application.persistentDataPath + "/Level-" + UserProfile.LevelName + "_M.xml");
					}   

					bool doesFileExist4 = fileExists("/Level-" + UserProfile.LevelName + "_EM.xml");
					if (doesFileExist4)
					{
						XDocument myDocXML = XDocument.Load(Application.persistentDataPath + "/Level-" + UserProfile.LevelName + "_EM.xml");
						myDocXML.Root.Element("Star").Value = star1 + "," + star2 + "," + star3;
						myDocXML.Save(Application.persistentDataPath + "/Level-" + UserProfile.LevelName + "_EM.xml");
					}

					bool doesFileExist5 = fileExists("/Level-" + UserProfile.LevelName + "_H.xml");
					if (doesFileExist5)
					{
						XDocument myDocXML = XDocument.Load(Application.persistentDataPath + "/Level-" + UserProfile.LevelName + "_H.xml");
						myDocXML.Root.Element("Star").Value = star1 + "," + star2 + "," + star3;
						myDocXML.Save(Application.persistentDataPath + "/Level-" + UserProfile.LevelName + "_H.xml");
					}   
				}

				if (!UserProfile.LevelName.Equals(string.Empty))
				{
					// The level is saved as "Level-" plus the level name plus ".xml" under
					// Application.persistentDataPath, replacing any existing file of that name.
					myXML.Save(Application.persistentDataPath + "/Level-" + UserProfile.LevelName + ".xml");                    
				}
				else
				{
					myXML.Save(Application.persistentDataPath + "/Level-" + UserProfile.CurrentLevel + ".xml");
				}
			}
		}

    }
}
