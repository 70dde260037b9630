/*
 * Restores a saved level into the editor's settings and board, and empties the level again on
 * request. LoadLevel gets the XML from ReadLevelXML and first calls SetDefaultData, which builds
 * every list at its default size. It then lays each node that exists over those defaults through
 * the small parsers at the end (ReadValue, FillSlots, SelectByIndex and the rest) and calls
 * GenerateGrid. Only then does it paint the cells, since PaintBlock and PaintCandy find them by
 * name and get their sprites from PaletteSpriteId. resetAllData reuses SetDefaultData and repaints
 * every cell. OnGUI draws nothing until levelLoaded is set at the end of a load.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

public partial class GameEditor : MonoBehaviour
{
    /// <summary>
    /// Reads the level named by UserProfile.LevelName (CurrentLevel when no name is set) back into
    /// the editor: the board cells from BlockTag and CandyTag, and every setting SaveThisLevel
    /// writes. The saved copy in persistentDataPath is read first, then the bundled one in
    /// Resources; with "Res" picked as the path of levels only the bundled one is read. When
    /// neither exists an empty 9 x 9 board is laid for a new level.
    /// </summary>
    void LoadLevel()
    {
        // An empty LevelName falls back to the level number. With CurrentLevel 12 and no name set,
        // the file looked for is "Level-12".
        string levelName = string.IsNullOrEmpty(UserProfile.LevelName) ? UserProfile.CurrentLevel.ToString() : UserProfile.LevelName;
        // The name is passed without extension, because ReadLevelXML adds ".xml" only for the
        // saved copy while Resources paths take none.
        XDocument levelXML = ReadLevelXML("Level-" + levelName);

        // New level. The size and board count are set before SetDefaultData because it builds
        // Goalpath with one list per board, so MultiBoardValue 1 gives exactly one empty goal
        // path.
        if (levelXML == null)
        {
            NoOfRows = "9";
            NoOfColumns = "9";
            NoOfRowsForMultiBoard = NoOfRows;
            MultiBoardValue = 1;
            LastBoardValue = 1;
            SetDefaultData();
            // The grid must exist before levelLoaded lets OnGUI draw the board window.
            GenerateGrid();
            levelLoaded = true;
            return;
        }

        // The file must have Block and Candy nodes. Each BlockTag and CandyTag holds one board row
        // of comma-separated ids, in row order.
        XElement root = levelXML.Root;
        List<XElement> blockRows = root.Element("Block").Elements("BlockTag").ToList();
        List<XElement> candyRows = root.Element("Candy").Elements("CandyTag").ToList();

        // The board size is not stored: it is the number of rows and the length of the first one.
        NoOfRows = blockRows.Count.ToString();
        // Example: a first row "0,0,46,46" gives 4 columns. A file with no rows keeps the default
        // 9.
        NoOfColumns = blockRows.Count > 0 ? blockRows[0].Value.Split(',').Length.ToString() : "9";
        NoOfRowsForMultiBoard = NoOfRows;
        // TotalScreens is the board count. A missing node reads as "1", and the count is stored as
        // a number here.
        MultiBoardValue = ReadValue(root, "TotalScreens", "1").TryParseInt(1);
        LastBoardValue = MultiBoardValue;
        // More than one board switches multiboard on. Display always starts on board 1 for both
        // the board and its goal path.
        MultiboardEnabled = MultiBoardValue > 1;
        CurrentDisplayBoard = 1;
        CurrentDisplayBoardGoalPath = 1;

        SetDefaultData();

        // Each ReadValue passes the current value as its default, so a missing node keeps the
        // value SetDefaultData just set.
        Colors = ReadValue(root, "NoOfColors", Colors);
        author = ReadValue(root, "Author", author);
        IdealRemainingMoves = ReadValue(root, "IdealRemainingMoves", IdealRemainingMoves);

        // Any Mode other than "Time", including a missing one, means a moves level.
        movesForLevel = ReadValue(root, "Mode", "Moves") != "Time";
        // The same field holds the move count or the seconds, taken from NoOfMoves or TotalTime by
        // mode.
        moveORtime = movesForLevel ? ReadValue(root, "NoOfMoves", moveORtime) : ReadValue(root, "TotalTime", moveORtime);
        modeText = movesForLevel ? "Moves" : "Time";

        // Star holds three comma-separated score thresholds, e.g. "1000,2000,3000". Any other
        // number of parts leaves all three empty.
        string[] stars = ReadValue(root, "Star", string.Empty).Split(',');
        if (stars.Length == 3)
        {
            star1 = stars[0];
            star2 = stars[1];
            star3 = stars[2];
        }

        // Objectives: score, jelly, order, stone, princess, ingredient, flower, special, boss,
        // bears, quest. The boss entry follows from the boss nodes below.
        string[] objectives = ReadValue(root, "Objectives", string.Empty).Split(',');
        // With fewer than eleven entries every objective flag stays false. Index 8, the boss, is
        // skipped here. bool.Parse accepts only "True" or "False" in any case, so other text
        // throws.
        if (objectives.Length >= 11)
        {
            scoreTarget = bool.Parse(objectives[0]);
            jelly = bool.Parse(objectives[1]);
            order = bool.Parse(objectives[2]);
            stone = bool.Parse(objectives[3]);
            princess = bool.Parse(objectives[4]);
            ingredient = bool.Parse(objectives[5]);
            flower = bool.Parse(objectives[6]);
            specialObject = bool.Parse(objectives[7]);
            bears = bool.Parse(objectives[9]);
            QuestModeEnable = bool.Parse(objectives[10]);
        }
        targetScore = ReadValue(root, "TargetScore", targetScore);
        // A QuestMode node also switches quest mode on, even when the objectives list did not.
        QuestModeEnable = QuestModeEnable || root.Element("QuestMode") != null;

        #region Pieces placed by position
        // The presence of the X node switches the piece on. The other lists are filled slot by
        // slot and may hold more entries than the default slot count.
        if (root.Element("PrincessBlockX") != null)
        {
            princess = true;
            FillSlots(princessX, ReadValue(root, "PrincessBlockX", string.Empty), ',');
            FillSlots(princessY, ReadValue(root, "PrincessBlockY", string.Empty), ',');
            FillShapeSlots(princessRow, ReadValue(root, "PrincessSizeRow", string.Empty));
            FillShapeSlots(princessCol, ReadValue(root, "PrincessSizeCol", string.Empty));
            FillFlags(flipShape, ReadValue(root, "PrincessFlip", string.Empty));
            // The three option nodes default to "False" when absent.
            fillPrincess = bool.Parse(ReadValue(root, "FillPrincess", "False"));
            isPrincessObj = bool.Parse(ReadValue(root, "IsPrincessObj", "False"));
            doubleLayerPrincess = bool.Parse(ReadValue(root, "DoubleLayer", "False"));
            // The slot count only grows, so a file with more birds than the default raises the
            // count that later SetDefaultData calls size the lists by.
            totalAvailablePrincess = Mathf.Max(totalAvailablePrincess, princessX.Count);
        }
        if (root.Element("ShapedHCBlockX") != null)
        {
            // Shaped pieces carry a colour and a count per slot besides position and shape size.
            shapedHC = true;
            FillSlots(shapedHCX, ReadValue(root, "ShapedHCBlockX", string.Empty), ',');
            FillSlots(shapedHCY, ReadValue(root, "ShapedHCBlockY", string.Empty), ',');
            FillShapeSlots(shapedHCRow, ReadValue(root, "ShapedHCSizeRow", string.Empty));
            FillShapeSlots(shapedHCCol, ReadValue(root, "ShapedHCSizeCol", string.Empty));
            FillSlots(shapedHCColor, ReadValue(root, "ShapedHCColor", string.Empty), ',');
            FillSlots(shapedHCCount, ReadValue(root, "ShapedHCCount", string.Empty), ',');
            totalAvailableShapedHC = Mathf.Max(totalAvailableShapedHC, shapedHCX.Count);
        }
        if (root.Element("RingBlockX") != null)
        {
            // Rings keep a position and a health per slot, with no shape.
            ringggUsed = true;
            FillSlots(ringggX, ReadValue(root, "RingBlockX", string.Empty), ',');
            FillSlots(ringggY, ReadValue(root, "RingBlockY", string.Empty), ',');
            FillSlots(ringggHealth, ReadValue(root, "RingBlockHealth", string.Empty), ',');
        }
        if (root.Element("FruitPizzaBlockX") != null)
        {
            // Fruit pizzas store an id per slot in place of a health.
            fruitPizzaUsed = true;
            FillSlots(fruitPizzaX, ReadValue(root, "FruitPizzaBlockX", string.Empty), ',');
            FillSlots(fruitPizzaY, ReadValue(root, "FruitPizzaBlockY", string.Empty), ',');
            FillSlots(fruitPizzaId, ReadValue(root, "FruitPizzaId", string.Empty), ',');
        }
        // Rings and fruit pizzas share the ring slot count.
        totalAvailableRing = Mathf.Max(totalAvailableRing, Mathf.Max(ringggX.Count, fruitPizzaX.Count));
        if (root.Element("IceCreamBlockX") != null)
        {
            // IceCreamBlockHealth fills iceCreamCount, and the shape is a plain id, read without
            // the custom-design prefix check.
            iceCreamUsed = true;
            FillSlots(iceCreamX, ReadValue(root, "IceCreamBlockX", string.Empty), ',');
            FillSlots(iceCreamY, ReadValue(root, "IceCreamBlockY", string.Empty), ',');
            FillSlots(iceCreamShape, ReadValue(root, "IceCreamShape", string.Empty), ',');
            FillSlots(iceCreamCount, ReadValue(root, "IceCreamBlockHealth", string.Empty), ',');
        }
        if (root.Element("coneBlockX") != null)
        {
            // These node names start lowercase. Variation ids go through FillShapeSlots, so a "10"
            // prefix on them marks a custom design too.
            isCone = true;
            FillSlots(coneX, ReadValue(root, "coneBlockX", string.Empty), ',');
            FillSlots(coneY, ReadValue(root, "coneBlockY", string.Empty), ',');
            FillShapeSlots(coneRow, ReadValue(root, "coneSizeRow", string.Empty));
            FillShapeSlots(coneCol, ReadValue(root, "coneSizeCol", string.Empty));
            FillShapeSlots(coneVariationId, ReadValue(root, "coneVariationId", string.Empty));
        }
        if (root.Element("bearsBlockX") != null)
        {
            // The node switches the bears objective on even when the objectives list left it
            // false.
            bears = true;
            FillSlots(bearsX, ReadValue(root, "bearsBlockX", string.Empty), ',');
            FillSlots(bearsY, ReadValue(root, "bearsBlockY", string.Empty), ',');
            FillShapeSlots(bearsRow, ReadValue(root, "bearsSizeRow", string.Empty));
            FillShapeSlots(bearsCol, ReadValue(root, "bearsSizeCol", string.Empty));
            FillFlags(flipShapeBears, ReadValue(root, "bearsFlip", string.Empty));
            fillBears = bool.Parse(ReadValue(root, "FillBears", "False"));
            doubleLayerBears = bool.Parse(ReadValue(root, "DoubleLayerBears", "False"));
            totalAvailableBears = Mathf.Max(totalAvailableBears, bearsX.Count);
        }
        // Positive areas have no flag of their own. Only their rectangles are restored.
        if (root.Element("posAreaX") != null)
        {
            FillSlots(posAreaX, ReadValue(root, "posAreaX", string.Empty), ',');
            FillSlots(posAreaY, ReadValue(root, "posAreaY", string.Empty), ',');
            FillSlots(posAreaWidth, ReadValue(root, "posAreaWidth", string.Empty), ',');
            FillSlots(posAreaHeight, ReadValue(root, "posAreaHeight", string.Empty), ',');
        }
        #endregion

        #region Boards, goal paths, teleports, bees
        // Boards are joined with "|" and the cells of one board's path with ";".
        if (root.Element("GoalPath") != null)
        {
            // Example: "1_2;1_3;|2_0" gives two boards, [["1_2","1_3"],["2_0"]]. The empty piece
            // from the trailing ";" is dropped.
            Goalpath = new List<List<string>>();
            foreach (string path in ReadValue(root, "GoalPath", string.Empty).Split('|'))
            {
                Goalpath.Add(path.Split(';').Where(cell => cell != string.Empty).ToList());
            }
        }
        // A file with fewer paths than boards still ends with one list per board, so board n
        // always has Goalpath[n-1].
        while (Goalpath.Count < MultiBoardValue)
        {
            Goalpath.Add(new List<string>());
        }
        // MultiGoalEnable defaults to "False".
        MultiGoalEnable = bool.Parse(ReadValue(root, "MultiGoalEnable", "False"));

        if (root.Element("teleportBlocks") != null)
        {
            // Entries are "row_col" cell suffixes. The label loop below joins them to "Block_" and
            // skips any "cleared" entry.
            teleportBlocks = ReadValue(root, "teleportBlocks", string.Empty).Split(';').ToList();
        }
        if (root.Element("HoneyBee") != null)
        {
            // Each BeeCount child gives one entry, in file order.
            HoneyBeereInfo = root.Element("HoneyBee").Elements("BeeCount").Select(bee => bee.Value).ToList();
        }
        #endregion

        #region Bosses and powers
        // A boss counts as present when its health node exists. The health reads keep their empty
        // default otherwise.
        boss1 = root.Element("boss1HealthCount") != null;
        boss2 = root.Element("boss2HealthCount") != null;
        boss3 = root.Element("boss3HealthCount") != null;
        boss1HealthCount = ReadValue(root, "boss1HealthCount", boss1HealthCount);
        boss2HealthCount = ReadValue(root, "boss2HealthCount", boss2HealthCount);
        boss3HealthCount = ReadValue(root, "boss3HealthCount", boss3HealthCount);
        bossAttackInterval = ReadValue(root, "BossAttackInterval", bossAttackInterval);

        if (root.Element("bossAttacksList") != null)
        {
            BossAttackProb = true;
            // Only the first active boss's attacks are saved, so they go back to that boss.
            List<bool> bossList = boss1 ? boss1AttacksList : (boss2 ? boss2AttacksList : boss3AttacksList);
            // With no boss node at all, the attacks fall to boss 3's lists.
            List<string> bossListProb = boss1 ? boss1AttacksListProb : (boss2 ? boss2AttacksListProb : boss3AttacksListProb);
            SelectByIndex(bossList, bossListProb, ReadValue(root, "bossAttacksList", string.Empty), ReadValue(root, "bossAttacksListProb", string.Empty));
        }

        XElement bossColors = root.Element("ColorToDisplayForBoss");
        if (bossColors != null)
        {
            BossAttackCandyHealth = true;
            // The boss colour ids and their probabilities sit inside the ColorToDisplayForBoss
            // node, not at the root.
            SelectByIndex(ColorToDisplayForBoss, ColorToDisplayProbForBoss, ReadValue(bossColors, "ColorNoForBoss", string.Empty), ReadValue(bossColors, "ColorProbForBoss", string.Empty));
        }

        // The stripeHEnergy node switches boss-on-fire on. The other energies and edge
        // probabilities are read only with it, so without it they stay empty.
        if (root.Element("stripeHEnergy") != null)
        {
            bossOnFire = true;
            stripeHEnergy = ReadValue(root, "stripeHEnergy", stripeHEnergy);
            stripeVEnergy = ReadValue(root, "stripeVEnergy", stripeVEnergy);
            stripeLEnergy = ReadValue(root, "stripeLEnergy", stripeLEnergy);
            stripeREnergy = ReadValue(root, "stripeREnergy", stripeREnergy);
            bombEnergy = ReadValue(root, "bombEnergy", bombEnergy);
            rainbowEnergy = ReadValue(root, "rainbowEnergy", rainbowEnergy);
            combEnergy = ReadValue(root, "combEnergy", combEnergy);
            MatchProbForEdgeBlocks = ReadValue(root, "MatchProbForEdgeBlocks", MatchProbForEdgeBlocks);
            MatchProbForEdgeBlocksRandom = ReadValue(root, "MatchProbForEdgeBlocksRandom", MatchProbForEdgeBlocksRandom);
        }
        // Each rocket health is both a switch, set by the node's presence, and a value.
        rocket2x2Health = root.Element("rocket2x2Health") != null;
        rocket2x2HealthValue = ReadValue(root, "rocket2x2Health", rocket2x2HealthValue);
        rocket3x3Health = root.Element("rocket3x3Health") != null;
        rocket3x3HealthValue = ReadValue(root, "rocket3x3Health", rocket3x3HealthValue);
        spObjCount = ReadValue(root, "spObjCount", spObjCount);

        MultiIngredientEnable = bool.Parse(ReadValue(root, "MultiIngredientEnable", "False"));
        targetIngredient = ReadValue(root, "Ingredient", targetIngredient);
        ingredientExitCol = ReadValue(root, "IngredientExitCol", ingredientExitCol);
        ingredientEntryCol = ReadValue(root, "IngredientEntryCol", ingredientEntryCol);

        string onFire = ReadValue(root, "onfireCondition", string.Empty);
        // onfireCondition "1" or "2" picks one of the two conditions. Any other value, or none,
        // leaves both off.
        onFireOne = onFire == "1";
        onFireTwo = onFire == "2";
        totalMatchForOnFire = ReadValue(root, "totalMatchForOnFire", totalMatchForOnFire);
        // The mega blast has two direction slots. An index above 1 grows both lists.
        SelectByIndex(dirForMegaBlast, dirForMegaBlastProb, ReadValue(root, "dirForMegaBlast", string.Empty), ReadValue(root, "dirForMegaBlastProb", string.Empty));

        // Power ids by slot, as SaveThisLevel maps them.
        SelectByPowerId(powerBlockPowerList, powerBlockPowerProb, new int[] { 1, 2, 3, 4, 9, 11, 11 }, ReadValue(root, "PowerblockPowerList", string.Empty), ReadValue(root, "PowerblockPowerProb", string.Empty));
        // In these four lists ids 1 to 4 sit in slots 0 to 3. In the power block list above, id 9
        // lands in slot 4 and id 11 in slot 5, the first slot holding 11, so slot 6 is never
        // marked from a file.
        SelectByPowerId(PosAreaPowerList, PosAreaPowerProb, new int[] { 1, 2, 3, 4 }, ReadValue(root, "PosAreaPowerList", string.Empty), ReadValue(root, "PosAreaPowerProb", string.Empty));
        SelectByPowerId(powerList, powerProb, new int[] { 1, 2, 3, 4 }, ReadValue(root, "GiftSurprisePowerList", string.Empty), ReadValue(root, "GiftSurprisePowerProb", string.Empty));
        SelectByPowerId(powerGeneratorPowerList, powerGeneratorPowerProb, new int[] { 1, 2, 3, 4 }, ReadValue(root, "powerGeneratorPowerList", string.Empty), ReadValue(root, "powerGeneratorPowerProb", string.Empty));
        SelectByPowerId(wormOnBoardList, wormOnBoardProb, new int[] { 1, 2, 3, 4 }, ReadValue(root, "wormOnBoardList", string.Empty), ReadValue(root, "wormOnBoardProb", string.Empty));
        SelectByPowerId(wormFromTopList, wormFromTopProb, new int[] { 1, 2, 3, 4 }, ReadValue(root, "wormFromTopList", string.Empty), ReadValue(root, "wormFromTopProb", string.Empty));
        // These three are single strings, kept as written.
        onBoardPowerProb = ReadValue(root, "onBoardPowerProb", onBoardPowerProb);
        onBoardPowers = ReadValue(root, "onBoardPowers", onBoardPowers);
        onBoardWormProb = ReadValue(root, "onBoardWormProb", onBoardWormProb);
        #endregion

        #region Colour probabilities by move
        XElement colorToDisplay = root.Element("ColorToDisplay");
        if (colorToDisplay != null)
        {
            // ProbCount lists the move intervals, and lap is their count as text. "5,10,15" gives
            // lap "3".
            ProbabilityByMove = true;
            byMoveInterval = ReadValue(colorToDisplay, "ProbCount", string.Empty).Split(',').ToList();
            lap = byMoveInterval.Count.ToString();
            // Each Probability child becomes one list of comma-separated values. SetDefaultData
            // emptied the outer list, so it holds only this file's rows.
            foreach (XElement probability in colorToDisplay.Elements("Probability"))
            {
                ColorToDisplayProbByMove.Add(probability.Value.Split(',').ToList());
            }
        }
        #endregion

        #region Orders and objects from the top
        XElement orders = root.Element("Orders");
        if (orders != null)
        {
            // No and Counts are parallel lists, and No must not be empty since each id goes
            // through int.Parse. Example: No "2,5" and Counts "10,4" mark orders 2 and 5 with
            // counts "10" and "4".
            string[] ids = ReadValue(orders, "No", string.Empty).Split(',');
            string[] counts = ReadValue(orders, "Counts", string.Empty).Split(',');
            for (int i = 0; i < ids.Length; i++)
            {
                int id = int.Parse(ids[i]);
                // Order lists shorter than the id grow together, new slots unselected with count
                // "0", so Orders and OrdersCount keep the same length.
                while (Orders.Count <= id)
                {
                    Orders.Add(false);
                    OrdersCount.Add("0");
                }
                Orders[id] = true;
                if (i < counts.Length)
                {
                    OrdersCount[id] = counts[i];
                }
            }
        }
        CandybagEntryCol = ReadValue(root, "CandybagEntryCol", CandybagEntryCol);

        XElement fromTopNode = root.Element("FromTop");
        if (fromTopNode != null)
        {
            fromTop = true;
            // The five lists are parallel over ids. The top lists are built with TopObjectsNo
            // slots and are not grown here, so every id must be below that.
            string[] ids = ReadValue(fromTopNode, "No", string.Empty).Split(',');
            string[] counts = ReadValue(fromTopNode, "Counts", string.Empty).Split(',');
            string[] intervals = ReadValue(fromTopNode, "Interval", string.Empty).Split(',');
            string[] columns = ReadValue(fromTopNode, "Column", string.Empty).Split(',');
            string[] counters = ReadValue(fromTopNode, "Counter", string.Empty).Split(',');
            int counterIndex = 0;
            for (int i = 0; i < ids.Length; i++)
            {
                int id = int.Parse(ids[i]);
                top[id] = true;
                // A list shorter than No leaves that id's default, the empty string.
                topCount[id] = i < counts.Length ? counts[i] : topCount[id];
                topInterval[id] = i < intervals.Length ? intervals[i] : topInterval[id];
                topColumn[id] = i < columns.Length ? columns[i] : topColumn[id];
                // Only these object ids carry a counter, so the Counter list runs over them alone.
                if ((id >= 12 && id <= 31) || id == 52 || (id >= 54 && id <= 61) || id == 1 || id == 2 || id == 3 || (id >= 42 && id <= 47) || id == 48 || id == 49 || id == 50 || id == 51)
                {
                    // Counter holds values only for the ids that take one, in their order. Ids
                    // "5,13,2" with Counter "7,3": 5 gets none, 13 gets "7" and 2 gets "3".
                    if (counterIndex < counters.Length)
                    {
                        topCounter[id] = counters[counterIndex];
                    }
                    counterIndex++;
                }
            }
        }
        // The diamonds' entry columns are written whenever their from-top flag is set.
        string[] diamondEntryNodes = { "BlueDiamondEntryCol", "OrangeDiamondEntryCol", "PurpleDiamondEntryCol", "YellowDiamondEntryCol", "GreenDiamondEntryCol", "RedDiamondEntryCol", "PinkDiamondEntryCol" };
        // Node i marks from-top slot 54 + i: blue is 54 and pink is 60.
        for (int i = 0; i < diamondEntryNodes.Length; i++)
        {
            if (root.Element(diamondEntryNodes[i]) != null)
            {
                top[54 + i] = true;
            }
        }
        blueDiamondEntryCol = ReadValue(root, "BlueDiamondEntryCol", blueDiamondEntryCol);
        orangeDiamondEntryCol = ReadValue(root, "OrangeDiamondEntryCol", orangeDiamondEntryCol);
        purpleDiamondEntryCol = ReadValue(root, "PurpleDiamondEntryCol", purpleDiamondEntryCol);
        yellowDiamondEntryCol = ReadValue(root, "YellowDiamondEntryCol", yellowDiamondEntryCol);
        greenDiamondEntryCol = ReadValue(root, "GreenDiamondEntryCol", greenDiamondEntryCol);
        redDiamondEntryCol = ReadValue(root, "RedDiamondEntryCol", redDiamondEntryCol);
        pinkDiamondEntryCol = ReadValue(root, "PinkDiamondEntryCol", pinkDiamondEntryCol);
        // ColorDiamond is the diamond count and ColorDiamondExitCol their exit column, both kept
        // as text.
        colorDiamondCount = ReadValue(root, "ColorDiamond", colorDiamondCount);
        diamondExitCol = ReadValue(root, "ColorDiamondExitCol", diamondExitCol);

        // 3 is bottom, 4 left and 2 right; without the node the board fills from the top.
        string fillDirection = ReadValue(root, "BoardFillDirection", string.Empty);
        BottomFill = fillDirection == "3";
        LeftFill = fillDirection == "4";
        RightFill = fillDirection == "2";
        // An unknown direction value also falls back to top fill, so exactly one fill flag is set.
        TopFill = !BottomFill && !LeftFill && !RightFill;
        #endregion

        #region Special candies, bugs and spiders
        // Counters of the special candies. A missing node keeps the empty default.
        bombCounter = ReadValue(root, "BombCounter", bombCounter);
        counterObjCount = ReadValue(root, "CounterObject", counterObjCount);
        colorBlastCount = ReadValue(root, "ColorBlast", colorBlastCount);
        giftCount = ReadValue(root, "GiftBlast", giftCount);
        lockCounter = ReadValue(root, "LockCounter", lockCounter);
        extraTime = ReadValue(root, "TimeAddValue", extraTime);
        extraMove = ReadValue(root, "MoveAddValue", extraMove);
        colorGeneratorCount = ReadValue(root, "colorGeneratorCount", colorGeneratorCount);
        changeInSequence = bool.Parse(ReadValue(root, "changeInSequence", "False"));
        // Example: "1,3" marks flags 0 and 2 of the seven colour flags. The filter keeps an empty
        // node from reaching int.Parse.
        foreach (string colour in ReadValue(root, "candyColorsToChange", string.Empty).Split(',').Where(value => value != string.Empty))
        {
            // Colours are written 1-based.
            candyColorsToChange[int.Parse(colour) - 1] = true;
        }
        // Mold and multi-colour ids are ';'-separated, unlike the other lists, and are laid from
        // slot 0 over the empty defaults.
        FillSlots(moldCandyId, ReadValue(root, "moldCandyId", string.Empty), ';');
        FillSlots(multiColorCandyId, ReadValue(root, "multiColorCandyId", string.Empty), ';');

        eggPosAddMove = ReadValue(root, "eggPosAddMove", eggPosAddMove);
        posBugMove = ReadValue(root, "posBugMove", posBugMove);
        negBugMove = ReadValue(root, "negBugMove", negBugMove);
        spiderMove = ReadValue(root, "spiderBugMove", spiderMove);
        // The topSpiderCounter node switches spiders from the top on. Its interval and added move
        // are read only with it.
        if (root.Element("topSpiderCounter") != null)
        {
            SpiderFromTop = true;
            topSpiderCounter = ReadValue(root, "topSpiderCounter", topSpiderCounter);
            topSpiderInterval = ReadValue(root, "topSpiderInterval", topSpiderInterval);
            topSpiderAddMove = ReadValue(root, "topSpiderAddMove", topSpiderAddMove);
        }

        // Each surprise flag follows from its node's presence. SelectByIndex does nothing when the
        // id list is empty, so the 28 or 6 default slots remain.
        PosBugProb = root.Element("PosBugSurprise") != null;
        SelectByIndex(posBugSurprise, posBugSurpriseProb, ReadValue(root, "PosBugSurprise", string.Empty), ReadValue(root, "PosBugSurpriseProb", string.Empty));
        NegBugProb = root.Element("NegBugSurprise") != null;
        SelectByIndex(negBugSurprise, negBugSurpriseProb, ReadValue(root, "NegBugSurprise", string.Empty), ReadValue(root, "NegBugSurpriseProb", string.Empty));
        spiderProb = root.Element("spiderSurprise") != null;
        SelectByIndex(spiderSurprise, spiderSurpriseProb, ReadValue(root, "spiderSurprise", string.Empty), ReadValue(root, "spiderSurpriseProb", string.Empty));

        // Per-colour counts stay "-1" unless their node is present.
        normalMoveCount = ReadValue(root, "normalMoveCount", normalMoveCount);
        blueMoveCount = ReadValue(root, "blueMoveCount", blueMoveCount);
        orangeMoveCount = ReadValue(root, "orangeMoveCount", orangeMoveCount);
        purpleMoveCount = ReadValue(root, "purpleMoveCount", purpleMoveCount);
        yellowMoveCount = ReadValue(root, "yellowMoveCount", yellowMoveCount);
        greenMoveCount = ReadValue(root, "greenMoveCount", greenMoveCount);
        redMoveCount = ReadValue(root, "redMoveCount", redMoveCount);
        pinkMoveCount = ReadValue(root, "pinkMoveCount", pinkMoveCount);
        normalHcCount = ReadValue(root, "normalHcCount", normalHcCount);
        blueHcCount = ReadValue(root, "blueHcCount", blueHcCount);
        orangeHcCount = ReadValue(root, "orangeHcCount", orangeHcCount);
        purpleHcCount = ReadValue(root, "purpleHcCount", purpleHcCount);
        yellowHcCount = ReadValue(root, "yellowHcCount", yellowHcCount);
        greenHcCount = ReadValue(root, "greenHcCount", greenHcCount);
        redHcCount = ReadValue(root, "redHcCount", redHcCount);
        pinkHcCount = ReadValue(root, "pinkHcCount", pinkHcCount);
        normalGiftCount = ReadValue(root, "normalGiftCount", normalGiftCount);
        blueGiftCount = ReadValue(root, "blueGiftCount", blueGiftCount);
        orangeGiftCount = ReadValue(root, "orangeGiftCount", orangeGiftCount);
        purpleGiftCount = ReadValue(root, "purpleGiftCount", purpleGiftCount);
        yellowGiftCount = ReadValue(root, "yellowGiftCount", yellowGiftCount);
        greenGiftCount = ReadValue(root, "greenGiftCount", greenGiftCount);
        redGiftCount = ReadValue(root, "redGiftCount", redGiftCount);
        pinkGiftCount = ReadValue(root, "pinkGiftCount", pinkGiftCount);
        normalTimeCount = ReadValue(root, "normalTimeCount", normalTimeCount);
        blueTimeCount = ReadValue(root, "blueTimeCount", blueTimeCount);
        orangeTimeCount = ReadValue(root, "orangeTimeCount", orangeTimeCount);
        purpleTimeCount = ReadValue(root, "purpleTimeCount", purpleTimeCount);
        yellowTimeCount = ReadValue(root, "yellowTimeCount", yellowTimeCount);
        greenTimeCount = ReadValue(root, "greenTimeCount", greenTimeCount);
        redTimeCount = ReadValue(root, "redTimeCount", redTimeCount);
        pinkTimeCount = ReadValue(root, "pinkTimeCount", pinkTimeCount);
        normalLockCount = ReadValue(root, "normalLockCount", normalLockCount);
        blueLockCount = ReadValue(root, "blueLockCount", blueLockCount);
        orangeLockCount = ReadValue(root, "orangeLockCount", orangeLockCount);
        purpleLockCount = ReadValue(root, "purpleLockCount", purpleLockCount);
        yellowLockCount = ReadValue(root, "yellowLockCount", yellowLockCount);
        greenLockCount = ReadValue(root, "greenLockCount", greenLockCount);
        redLockCount = ReadValue(root, "redLockCount", redLockCount);
        pinkLockCount = ReadValue(root, "pinkLockCount", pinkLockCount);
        frogMoveCount = ReadValue(root, "frogMoveCount", frogMoveCount);
        #endregion

        #region Moving objects, swipes and sticks
        // The flag follows from the node. ReadMovingObjects also reads the node's Counter,
        // Interval and AddMove siblings, e.g. "topMovingObjCounter".
        MovingObjFromTop = root.Element("topMovingObj") != null;
        ReadMovingObjects(root, "topMovingObj", topMovingObj, topMovingObjCount, topMovingObjInterval, topMovingObjAddMove);
        MovingObjFromBottom = root.Element("bottomMovingObj") != null;
        ReadMovingObjects(root, "bottomMovingObj", bottomMovingObj, bottomMovingObjCount, bottomMovingObjInterval, bottomMovingObjAddMove);
        movingObjTopExitCol = ReadValue(root, "movingObjTopExitCol", movingObjTopExitCol);
        movingObjBottomExitCol = ReadValue(root, "movingObjBottomExitCol", movingObjBottomExitCol);
        movingObjTopEntryCol = ReadValue(root, "movingObjTopEntryCol", movingObjTopEntryCol);
        movingObjBottomEntryCol = ReadValue(root, "movingObjBottomEntryCol", movingObjBottomEntryCol);
        // Reverse is switched on by the ids node's presence, and the ids stay one string.
        onBoardReverse = root.Element("onBoardReverseIds") != null;
        onBoardReverseIds = ReadValue(root, "onBoardReverseIds", onBoardReverseIds);

        XElement swipeRowNode = root.Element("SwipeRow");
        if (swipeRowNode != null)
        {
            swipeRow = true;
            // Row ids may run past the 27 default slots, because ReadSwipes grows all three lists
            // together.
            ReadSwipes(ReadValue(swipeRowNode, "RowId", string.Empty), ReadValue(swipeRowNode, "Direction", string.Empty), ReadValue(swipeRowNode, "Interval", string.Empty), swipeRowId, swipeRowDirection, swipeRowInterval);
        }
        XElement swipeColNode = root.Element("SwipeCol");
        if (swipeColNode != null)
        {
            swipeCol = true;
            ReadSwipes(ReadValue(swipeColNode, "ColId", string.Empty), ReadValue(swipeColNode, "Direction", string.Empty), ReadValue(swipeColNode, "Interval", string.Empty), swipeColId, swipeColDirection, swipeColInterval);
        }
        // SwipeMode "0" sets MovingMode. A missing node reads "1", which leaves it off.
        MovingMode = ReadValue(root, "SwipeMode", "1") == "0";

        // Each Stick element adds one entry to all six parallel lists, which SetDefaultData
        // emptied. Missing parts read as "-1", False and "0".
        foreach (XElement stick in root.Elements("Stick"))
        {
            stickBlock1RowId.Add(ReadValue(stick, "Block1Row", "-1"));
            stickBlock1ColId.Add(ReadValue(stick, "Block1Col", "-1"));
            stickBlock2RowId.Add(ReadValue(stick, "Block2Row", "-1"));
            stickBlock2ColId.Add(ReadValue(stick, "Block2Col", "-1"));
            isStickBreakable.Add(bool.Parse(ReadValue(stick, "IsBreakable", "False")));
            stickBreakCount.Add(ReadValue(stick, "Count", "0"));
        }
        #endregion

        // GenerateGrid draws the sticks and goal paths read above.
        GenerateGrid();

        #region Board cells
        // The jelly count is tallied from the block ids while the cells are painted.
        int lockBlockCount = 0;
        for (int row = 0; row < blockRows.Count; row++)
        {
            string[] blockIds = blockRows[row].Value.Split(',');
            // A row with no CandyTag gets no candies, and a shorter candy row leaves the rest of
            // its cells untouched.
            string[] candyIds = row < candyRows.Count ? candyRows[row].Value.Split(',') : new string[0];
            for (int col = 0; col < blockIds.Length; col++)
            {
                // GenerateGrid names cells "Block_row_col" and "Candy_row_col", which is why the
                // grid has to exist before this loop.
                PaintBlock(BlockContainer.transform.Find("Block_" + row + "_" + col), blockIds[col]);
                if (col < candyIds.Length)
                {
                    PaintCandy(CandyContainer.transform.Find("Candy_" + row + "_" + col), candyIds[col]);
                }
                // Counted as SaveThisLevel counts the jelly objective: locks one each, frogs two.
                int blockId = int.Parse(blockIds[col]);
                // Example: the row "4,3,0,26" adds 1 + 2 + 0 + 1 = 4.
                if (blockId == 4 || blockId == 26)
                    lockBlockCount = lockBlockCount + 1;
                if (blockId == 3 || blockId == 23)
                    lockBlockCount = lockBlockCount + 2;
            }
        }
        // A jelly count other than the counted one was typed in as the jelly target.
        string lockObjectiveCount = ReadValue(root, "LockObjectiveCount", string.Empty);
        // Example: 4 counted and LockObjectiveCount "6" gives targetingJelly with "6". A stored
        // "4" matches and sets nothing, and non-jelly levels ignore the node.
        if (jelly && lockObjectiveCount != string.Empty && lockObjectiveCount != lockBlockCount.ToString())
        {
            targetingJelly = true;
            targetJelly = lockObjectiveCount;
        }

        // Teleport cells show their number on the cell's edge.
        for (int i = 0; i < teleportBlocks.Count; i++)
        {
            // "cleared" entries keep their place in the list, so later teleports keep their
            // numbers. ["1_2","cleared","3_4"] labels its cells 1 and 3.
            if (teleportBlocks[i] == "cleared")
                continue;
            Transform block = BlockContainer.transform.Find("Block_" + teleportBlocks[i]);
            block.Find("Edge").GetComponent<Renderer>().enabled = true;
            // The edge is tagged "7" besides showing the teleport number.
            block.Find("Edge").tag = "7";
            block.Find("Edge/txt_Edge").GetComponent<Renderer>().enabled = true;
            block.Find("Edge/txt_Edge").GetComponent<TextMesh>().text = (i + 1) + string.Empty;
        }
        #endregion

        // The placed pieces are drawn as their windows' Back buttons draw them.
        if (princess)
            StartCoroutine(setBirdVisually(0));
        // Each piece type is drawn only when its flag came on during the read above.
        if (shapedHC)
            StartCoroutine(setShapedHcVisually());
        if (isCone)
            StartCoroutine(setConeVisually());
        if (bears)
            StartCoroutine(setBearVisually());
        if (ringggUsed)
            StartCoroutine(setRingggVisually());
        if (fruitPizzaUsed)
            StartCoroutine(setFruitPizzaVisually());
        if (iceCreamUsed)
            StartCoroutine(setIceCreamVisually());

        // Set last, so OnGUI shows no window on a half-read level.
        levelLoaded = true;
    }

    /// <summary>
    /// The level file of this name (no extension): the saved copy in persistentDataPath, else the
    /// bundled one in Resources/Xmls/Levels; null when there is neither.
    /// </summary>
    XDocument ReadLevelXML(string fileName)
    {
        // Picking "Res" as the path of levels skips the saved copy, so the bundled level is always
        // what loads.
        if (Constants.currentUser != "Res" && fileExists(fileName + ".xml"))
        {
            return XDocument.Load(Application.persistentDataPath + "/" + fileName + ".xml");
        }
        // Resources paths take no extension, so the bare file name is used here.
        TextAsset bundled = Resources.Load<TextAsset>("Xmls/Levels/" + fileName);
        if (bundled != null)
        {
            return XDocument.Parse(bundled.text);
        }
        // Null tells LoadLevel to lay an empty new level.
        return null;
    }

    /// <summary>
    /// Empties the level: every setting goes back to its default (a new level's), the placed
    /// pieces' previews are removed and every cell is cleared of its candy, stick and teleport
    /// mark. With emptyCells (Reset) every block becomes an empty cell ("46", "window"); without
    /// it (Set) every block becomes a playable cell ("0", "case0"). The board keeps its size.
    /// </summary>
    void resetAllData(bool emptyCells)
    {
        // The piece previews are removed first, while their position lists still hold the old
        // level's values.
        resetVisualBird(0);
        resetVisualShapedHc();
        resetVisualCone();
        resetVisualBear();
        resetVisualRinggg();
        resetVisualFruitPizza();
        resetVisualIceCream();

        // The board size and board count are kept, so Goalpath gets one list per existing board.
        SetDefaultData();

        foreach (Transform block in BlockContainer.transform)
        {
            // Only cell objects are changed. Any other child of the container is left alone.
            if (!block.name.StartsWith("Block_"))
                continue;
            block.tag = emptyCells ? "46" : "0";
            tk2dSprite sprite = block.GetComponent<tk2dSprite>();
            // Made opaque again, since PaintBlock leaves "47" cells transparent.
            sprite.color = new Color(1, 1, 1, 1);
            sprite.SetSprite(emptyCells ? "window" : "case0");
            block.Find("stickH").gameObject.SetActive(false);
            block.Find("stickV").gameObject.SetActive(false);
            block.Find("goalPath").gameObject.SetActive(false);
            block.Find("Edge").GetComponent<Renderer>().enabled = false;
            block.Find("Edge/txt_Edge").GetComponent<Renderer>().enabled = false;
            block.Find("Edge/txt_Edge").GetComponent<TextMesh>().text = string.Empty;
        }
        foreach (Transform candy in CandyContainer.transform)
        {
            if (!candy.name.StartsWith("Candy_"))
                continue;
            candy.tag = "0";
            // A fully transparent colour hides the candy sprite, and the tag "0" marks no candy.
            candy.GetComponent<tk2dSprite>().color = new Color(0, 0, 0, 0);
            // The big power blast has its own child object, which PaintCandy shows for candy "92".
            candy.Find("PowerBlastObjBig").gameObject.SetActive(false);
        }

        // The space counters follow the cells: none playable after Reset, all nine after Set.
        CurrentAddedSpaceRow = emptyCells ? 0 : 9;
        CurrentAddedSpaceColumn = emptyCells ? 0 : 9;
    }

    /// <summary>
    /// Puts every level setting at the value a new level starts with. Unused piece slots hold
    /// "-1", unset per-colour counts "-1", and the other text settings are empty, which
    /// SaveThisLevel either leaves out or replaces with its own default. The board size is not
    /// touched.
    /// </summary>
    void SetDefaultData()
    {
        // Empty text settings stand for "not set".
        Colors = string.Empty;
        author = string.Empty;
        moveORtime = string.Empty;
        movesForLevel = true;
        modeText = "Moves";
        IdealRemainingMoves = string.Empty;
        star1 = string.Empty;
        star2 = string.Empty;
        star3 = string.Empty;
        // Top fill is the one direction on by default.
        TopFill = true;
        BottomFill = false;
        LeftFill = false;
        RightFill = false;
        MovingMode = false;

        scoreTarget = false;
        jelly = false;
        order = false;
        stone = false;
        princess = false;
        ingredient = false;
        flower = false;
        specialObject = false;
        bears = false;
        QuestModeEnable = false;
        MultiGoalEnable = false;
        targetScore = string.Empty;
        targetingJelly = false;
        targetJelly = string.Empty;
        targetIngredient = string.Empty;
        MultiIngredientEnable = false;
        ingredientExitCol = string.Empty;
        ingredientEntryCol = string.Empty;
        spObjCount = string.Empty;
        CandybagEntryCol = string.Empty;

        // Start fills one order slot per order id; they are cleared, not dropped.
        for (int i = 0; i < Orders.Count; i++)
        {
            Orders[i] = false;
            OrdersCount[i] = "0";
        }

        fromTop = false;
        // The from-top lists have TopObjectsNo slots. LoadLevel writes into them by object id
        // without growing them.
        top = Flags(TopObjectsNo);
        topCount = Slots(TopObjectsNo, string.Empty);
        topInterval = Slots(TopObjectsNo, string.Empty);
        topColumn = Slots(TopObjectsNo, string.Empty);
        topCounter = Slots(TopObjectsNo, string.Empty);
        blueDiamondEntryCol = string.Empty;
        orangeDiamondEntryCol = string.Empty;
        purpleDiamondEntryCol = string.Empty;
        yellowDiamondEntryCol = string.Empty;
        greenDiamondEntryCol = string.Empty;
        redDiamondEntryCol = string.Empty;
        pinkDiamondEntryCol = string.Empty;
        // Fourteen value slots per diamond colour, and on-board diamonds start at count "0".
        OnTopBlueDiamond_value = Slots(14, string.Empty);
        OnTopOrangeDiamond_value = Slots(14, string.Empty);
        OnTopPurpleDiamond_value = Slots(14, string.Empty);
        OnTopYellowDiamond_value = Slots(14, string.Empty);
        OnTopGreenDiamond_value = Slots(14, string.Empty);
        OnTopRedDiamond_value = Slots(14, string.Empty);
        OnTopPinkDiamond_value = Slots(14, string.Empty);
        OnBoardDiamond_count = "0";
        OnBoardDiamond_value = Slots(14, string.Empty);
        colorDiamondCount = string.Empty;
        diamondExitCol = string.Empty;
        // The diamond window reloads its fields from the strings above when next opened.
        isFirst = false;

        // No per-move colour rows until a ColorToDisplay node is read.
        ProbabilityByMove = false;
        lap = "0";
        byMoveInterval = new List<string>();
        ColorToDisplayProbByMove = new List<List<string>>();

        boss1 = false;
        boss2 = false;
        boss3 = false;
        BossAttackProb = false;
        BossAttackCandyHealth = false;
        bossAttackInterval = string.Empty;
        boss1HealthCount = string.Empty;
        boss2HealthCount = string.Empty;
        boss3HealthCount = string.Empty;
        // Eight colour slots for the boss and BossAttacksNo attack slots per boss.
        ColorToDisplayForBoss = Flags(8);
        ColorToDisplayProbForBoss = Slots(8, string.Empty);
        boss1AttacksList = Flags(BossAttacksNo);
        boss1AttacksListProb = Slots(BossAttacksNo, string.Empty);
        boss2AttacksList = Flags(BossAttacksNo);
        boss2AttacksListProb = Slots(BossAttacksNo, string.Empty);
        boss3AttacksList = Flags(BossAttacksNo);
        boss3AttacksListProb = Slots(BossAttacksNo, string.Empty);
        bossOnFire = false;
        stripeHEnergy = string.Empty;
        stripeVEnergy = string.Empty;
        stripeLEnergy = string.Empty;
        stripeREnergy = string.Empty;
        bombEnergy = string.Empty;
        rainbowEnergy = string.Empty;
        combEnergy = string.Empty;
        MatchProbForEdgeBlocks = string.Empty;
        MatchProbForEdgeBlocksRandom = string.Empty;
        rocket2x2Health = false;
        rocket3x3Health = false;
        rocket2x2HealthValue = string.Empty;
        rocket3x3HealthValue = string.Empty;
        onFireOne = false;
        onFireTwo = false;
        totalMatchForOnFire = string.Empty;
        // Two mega blast directions.
        dirForMegaBlast = Flags(2);
        dirForMegaBlastProb = Slots(2, string.Empty);

        Goalpath = new List<List<string>>();
        // One empty goal path per board, which LoadLevel relies on before padding.
        for (int i = 0; i < MultiBoardValue; i++)
        {
            Goalpath.Add(new List<string>());
        }
        teleportBlocks = new List<string>();
        HoneyBeereInfo = new List<string>();

        shapedHC = false;
        ringggUsed = false;
        fruitPizzaUsed = false;
        iceCreamUsed = false;
        isCone = false;
        fillPrincess = false;
        isPrincessObj = false;
        doubleLayerPrincess = false;
        fillBears = false;
        doubleLayerBears = false;
        // One custom-design flag per slot of the largest piece count. Counts of 5, 3, 4 and 6 give
        // 6 flags. FillShapeSlots grows it for anything beyond.
        customDesign = Flags(Mathf.Max(Mathf.Max(totalAvailablePrincess, totalAvailableShapedHC), Mathf.Max(totalAvailableBears, ConesNo)));
        // "-1" marks an unused slot. Lists are rebuilt from the slot counts, which LoadLevel may
        // have raised.
        princessX = Slots(totalAvailablePrincess, "-1");
        princessY = Slots(totalAvailablePrincess, "-1");
        princessRow = Slots(totalAvailablePrincess, "-1");
        princessCol = Slots(totalAvailablePrincess, "-1");
        flipShape = Flags(totalAvailablePrincess);
        shapedHCX = Slots(totalAvailableShapedHC, "-1");
        shapedHCY = Slots(totalAvailableShapedHC, "-1");
        shapedHCRow = Slots(totalAvailableShapedHC, "-1");
        shapedHCCol = Slots(totalAvailableShapedHC, "-1");
        shapedHCColor = Slots(totalAvailableShapedHC, "-1");
        shapedHCCount = Slots(totalAvailableShapedHC, "-1");
        ringggX = Slots(totalAvailableRing, "-1");
        ringggY = Slots(totalAvailableRing, "-1");
        ringggHealth = Slots(totalAvailableRing, "-1");
        // Fruit pizzas use the ring slot count, as LoadLevel's shared ring count assumes.
        fruitPizzaX = Slots(totalAvailableRing, "-1");
        fruitPizzaY = Slots(totalAvailableRing, "-1");
        fruitPizzaId = Slots(totalAvailableRing, "-1");
        // Ice creams are saved over the princess slot count.
        iceCreamX = Slots(totalAvailablePrincess, "-1");
        iceCreamY = Slots(totalAvailablePrincess, "-1");
        iceCreamShape = Slots(totalAvailablePrincess, "-1");
        iceCreamCount = Slots(totalAvailablePrincess, "-1");
        coneX = Slots(ConesNo, "-1");
        coneY = Slots(ConesNo, "-1");
        coneRow = Slots(ConesNo, "-1");
        coneCol = Slots(ConesNo, "-1");
        coneVariationId = Slots(ConesNo, "-1");
        bearsX = Slots(totalAvailableBears, "-1");
        bearsY = Slots(totalAvailableBears, "-1");
        bearsRow = Slots(totalAvailableBears, "-1");
        bearsCol = Slots(totalAvailableBears, "-1");
        flipShapeBears = Flags(totalAvailableBears);
        posAreaX = Slots(PosAreasNo, "-1");
        posAreaY = Slots(PosAreasNo, "-1");
        posAreaWidth = Slots(PosAreasNo, "-1");
        posAreaHeight = Slots(PosAreasNo, "-1");

        bombCounter = string.Empty;
        counterObjCount = string.Empty;
        colorBlastCount = string.Empty;
        giftCount = string.Empty;
        lockCounter = string.Empty;
        extraTime = string.Empty;
        extraMove = string.Empty;
        colorGeneratorCount = string.Empty;
        changeInSequence = false;
        // Seven colour flags, set from the 1-based colours of candyColorsToChange.
        candyColorsToChange = Flags(7);
        // Mold and multi-colour ids get CandyIdsNo empty slots.
        moldCandyId = Slots(CandyIdsNo, string.Empty);
        multiColorCandyId = Slots(CandyIdsNo, string.Empty);
        onBoardPowerProb = string.Empty;
        onBoardPowers = string.Empty;
        onBoardWormProb = string.Empty;
        onBoardReverse = false;
        onBoardReverseIds = string.Empty;

        eggPosAddMove = string.Empty;
        posBugMove = string.Empty;
        negBugMove = string.Empty;
        spiderMove = string.Empty;
        SpiderFromTop = false;
        topSpiderCounter = string.Empty;
        topSpiderInterval = string.Empty;
        topSpiderAddMove = string.Empty;
        PosBugProb = false;
        NegBugProb = false;
        spiderProb = false;
        // Bug surprises have 28 slots each and spider surprises 6.
        posBugSurprise = Flags(28);
        posBugSurpriseProb = Slots(28, string.Empty);
        negBugSurprise = Flags(28);
        negBugSurpriseProb = Slots(28, string.Empty);
        spiderSurprise = Flags(6);
        spiderSurpriseProb = Slots(6, string.Empty);
        // The chained assignment gives every colour, and the normal count, the same "-1".
        normalMoveCount = blueMoveCount = orangeMoveCount = purpleMoveCount = yellowMoveCount = greenMoveCount = redMoveCount = pinkMoveCount = "-1";
        normalHcCount = blueHcCount = orangeHcCount = purpleHcCount = yellowHcCount = greenHcCount = redHcCount = pinkHcCount = "-1";
        normalGiftCount = blueGiftCount = orangeGiftCount = purpleGiftCount = yellowGiftCount = greenGiftCount = redGiftCount = pinkGiftCount = "-1";
        normalTimeCount = blueTimeCount = orangeTimeCount = purpleTimeCount = yellowTimeCount = greenTimeCount = redTimeCount = pinkTimeCount = "-1";
        normalLockCount = blueLockCount = orangeLockCount = purpleLockCount = yellowLockCount = greenLockCount = redLockCount = pinkLockCount = "-1";
        frogMoveCount = "-1";

        // Seven power block slots, one for each entry of the slot ids LoadLevel maps them by. The
        // other power lists have four.
        powerBlockPowerList = Flags(7);
        powerBlockPowerProb = Slots(7, string.Empty);
        PosAreaPowerList = Flags(4);
        PosAreaPowerProb = Slots(4, string.Empty);
        powerList = Flags(4);
        powerProb = Slots(4, string.Empty);
        powerGeneratorPowerList = Flags(4);
        powerGeneratorPowerProb = Slots(4, string.Empty);
        wormOnBoardList = Flags(4);
        wormOnBoardProb = Slots(4, string.Empty);
        wormFromTopList = Flags(4);
        wormFromTopProb = Slots(4, string.Empty);

        MovingObjFromTop = false;
        MovingObjFromBottom = false;
        // Moving objects get MovingObjectsNo slots each way, which ReadMovingObjects writes into
        // by id without growing them.
        topMovingObj = Flags(MovingObjectsNo);
        topMovingObjCount = Slots(MovingObjectsNo, string.Empty);
        topMovingObjInterval = Slots(MovingObjectsNo, string.Empty);
        topMovingObjAddMove = Slots(MovingObjectsNo, string.Empty);
        bottomMovingObj = Flags(MovingObjectsNo);
        bottomMovingObjCount = Slots(MovingObjectsNo, string.Empty);
        bottomMovingObjInterval = Slots(MovingObjectsNo, string.Empty);
        bottomMovingObjAddMove = Slots(MovingObjectsNo, string.Empty);
        movingObjTopExitCol = string.Empty;
        movingObjBottomExitCol = string.Empty;
        movingObjTopEntryCol = string.Empty;
        movingObjBottomEntryCol = string.Empty;

        swipeRow = false;
        swipeCol = false;
        // Rows of three stacked boards; columns of one board.
        swipeRowId = Flags(27);
        // Directions default to "0" with an empty interval.
        swipeRowDirection = Slots(27, "0");
        swipeRowInterval = Slots(27, string.Empty);
        swipeColId = Flags(9);
        swipeColDirection = Slots(9, "0");
        swipeColInterval = Slots(9, string.Empty);

        // Sticks start empty because LoadLevel appends one entry per Stick element.
        stickBlock1RowId = new List<string>();
        stickBlock1ColId = new List<string>();
        stickBlock2RowId = new List<string>();
        stickBlock2ColId = new List<string>();
        isStickBreakable = new List<bool>();
        stickBreakCount = new List<string>();
    }

    /// <summary>
    /// The editor's windows, one full-screen window at a time, laid out for a 480 x 320 screen
    /// and scaled to the real one. The screen flags pick the window; the board window (BlockWindow)
    /// is the main one and is shown when no other window is open. The save dialog opens over it.
    /// </summary>
    void OnGUI()
    {
        // Nothing is drawn until a load has finished.
        if (!levelLoaded)
            return;

        if (skn != null)
            GUI.skin = skn;
        // Everything is laid out in 480 x 320 units and scaled. On a 960 x 640 screen the matrix
        // doubles each coordinate.
        GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(Screen.width / 480f, Screen.height / 320f, 1));

        Rect screenRect = new Rect(0, 0, 480, 325);
        // The first raised flag wins. With personScreen and bugScreen both true, the path of
        // levels window shows.
        if (personScreen)
            GUI.Window(0, screenRect, personWindow, "Path Of Levels");
        else if (princessScreen)
            GUI.Window(0, screenRect, princessWindow, "Bird");
        else if (shapedHCScreen)
            GUI.Window(0, screenRect, shapedHCWindow, "ShapedHC");
        else if (coneScreen)
            GUI.Window(0, screenRect, coneWindow, "Decorative");
        else if (bearsScreen)
            GUI.Window(0, screenRect, bearsWindow, "Rockets");
        else if (boss1Screen)
            GUI.Window(0, screenRect, Boss1Window, "Boss1");
        else if (boss2Screen)
            GUI.Window(0, screenRect, Boss2Window, "Boss2");
        else if (boss3Screen)
            GUI.Window(0, screenRect, Boss3Window, "Boss3");
        else if (attackScreen)
            GUI.Window(0, screenRect, BossSelectWindow, "Boss");
        else if (diamondScreen)
            GUI.Window(0, screenRect, diamondWindow, "Icebag");
        else if (bugScreen)
            GUI.Window(0, screenRect, BugWindow, "Bug");
        else
            GUI.Window(0, screenRect, BlockWindow, string.Empty);

        // The dialog is window 1, drawn after window 0 over the board. Its 200 x 100 rect at 140,
        // 110 is centred on 240, 160, the middle of the 480 x 320 layout.
        if (saveDialog)
        {
            GUI.Window(1, new Rect(140, 110, 200, 100), SaveWindow, "Save");
        }
    }

    /// <summary>
    /// Asks before the level is written over its file in persistentDataPath.
    /// </summary>
    void SaveWindow(int windowID)
    {
        GUI.Label(new Rect(10, 25, 180, 20), "Save Level-" + UserProfile.LevelName + " ?");
        if (GUI.Button(new Rect(10, 60, 80, 25), "Save"))
        {
            // The level is written before the dialog closes.
            SaveThisLevel();
            saveDialog = false;
        }
        if (GUI.Button(new Rect(110, 60, 80, 25), "Cancel"))
        {
            saveDialog = false;
        }
    }

    /// <summary>
    /// Shows a block id on its cell with the look of the palette entry of that id. "46" is the
    /// empty cell the grid is laid with; "47" keeps its id but is not drawn.
    /// </summary>
    void PaintBlock(Transform block, string blockId)
    {
        // The tag always takes the id, even for "46" and "47", so the tags are the board's
        // content.
        block.tag = blockId;
        // "46" cells keep the look the grid was laid with.
        if (blockId == "46")
            return;
        tk2dSprite sprite = block.GetComponent<tk2dSprite>();
        sprite.color = new Color(1, 1, 1, 1);
        // The first palette is searched before the second, so an id in both takes the first one's
        // sprite.
        int spriteId = PaletteSpriteId(blockId, objectRoot1, objectRoot11);
        // With no palette entry, only "0" gets a sprite, the plain cell. Other unknown ids keep
        // their current sprite.
        if (spriteId >= 0)
            sprite.spriteId = spriteId;
        else if (blockId == "0")
            sprite.SetSprite("case0");
        // "47" stays tagged but is drawn fully transparent.
        if (blockId == "47")
            sprite.color = new Color(0, 0, 0, 0);
    }

    /// <summary>
    /// Shows a candy id on its cell. "0" is no candy; "92" is the big power blast, shown by its
    /// own child object.
    /// </summary>
    void PaintCandy(Transform candy, string candyId)
    {
        // The tag is set first, so "0" and "92" keep their ids even though neither sprite changes.
        candy.tag = candyId;
        if (candyId == "0")
            return;
        // "92" turns on the child object and leaves the candy's own sprite alone.
        if (candyId == "92")
        {
            candy.Find("PowerBlastObjBig").gameObject.SetActive(true);
            return;
        }
        tk2dSprite sprite = candy.GetComponent<tk2dSprite>();
        sprite.color = new Color(1, 1, 1, 1);
        // Candies come from one palette. An unknown id keeps its colour made opaque with its
        // current sprite.
        int spriteId = PaletteSpriteId(candyId, objectRoot2);
        if (spriteId >= 0)
            sprite.spriteId = spriteId;
    }

    /// <summary>
    /// The sprite id of the palette entry with this id: palette entries are named "Z..." and carry
    /// the id as their tag, and their first child holds the sprite. -1 when no entry has it.
    /// </summary>
    int PaletteSpriteId(string id, params GameObject[] palettes)
    {
        // Null palettes are skipped, so either palette may be unset.
        foreach (GameObject palette in palettes)
        {
            if (palette == null)
                continue;
            // Inactive entries are searched too, and the first match in hierarchy order wins.
            foreach (Transform entry in palette.GetComponentsInChildren<Transform>(true))
            {
                if (entry.name.StartsWith("Z") && entry.tag == id && entry.childCount > 0)
                {
                    return entry.GetChild(0).GetComponent<tk2dSprite>().spriteId;
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// A node present but empty, such as an empty Author node, returns "" and not the default.
    /// </summary>
    static string ReadValue(XElement parent, string name, string defaultValue)
    {
        XElement element = parent.Element(name);
        return element != null ? element.Value : defaultValue;
    }

    /// <summary>
    /// A list of count copies of value, e.g. Slots(3, "-1") gives ["-1","-1","-1"].
    /// </summary>
    static List<string> Slots(int count, string value)
    {
        return Enumerable.Repeat(value, count).ToList();
    }

    /// <summary>
    /// count false flags.
    /// </summary>
    static List<bool> Flags(int count)
    {
        return Enumerable.Repeat(false, count).ToList();
    }

    /// <summary>
    /// Puts the separated values into the slots from the first one on, adding slots when there
    /// are more values than slots.
    /// </summary>
    static void FillSlots(List<string> slots, string values, char separator)
    {
        // An empty string leaves the slots as they are, so missing nodes keep the defaults.
        if (values == string.Empty)
            return;
        string[] parts = values.Split(separator);
        // Example: slots ["-1","-1"] with "4,5,6" become ["4","5","6"]. "4" alone gives
        // ["4","-1"].
        for (int i = 0; i < parts.Length; i++)
        {
            if (i < slots.Count)
                slots[i] = parts[i];
            else
                slots.Add(parts[i]);
        }
    }

    static void FillFlags(List<bool> flags, string values)
    {
        // Works as FillSlots does with ',' values, each parsed by bool.Parse, so only true or
        // false in any case is accepted.
        if (values == string.Empty)
            return;
        string[] parts = values.Split(',');
        for (int i = 0; i < parts.Length; i++)
        {
            if (i < flags.Count)
                flags[i] = bool.Parse(parts[i]);
            else
                flags.Add(bool.Parse(parts[i]));
        }
    }

    /// <summary>
    /// Shape sizes and ids of a custom design are saved with "10" before them ("3" as "103"); the
    /// prefix is taken off and the slot marked as a custom design.
    /// </summary>
    void FillShapeSlots(List<string> slots, string values)
    {
        // The values are laid in first, and the prefix check then runs over only the slots they
        // filled.
        FillSlots(slots, values, ',');
        if (values == string.Empty)
            return;
        int count = values.Split(',').Length;
        for (int i = 0; i < count; i++)
        {
            // More than two characters are needed, so "10" itself stays a size of 10. "1012"
            // becomes "12".
            if (slots[i].Length > 2 && slots[i].StartsWith("10"))
            {
                slots[i] = slots[i].Substring(2);
                // The flag list grows when a slot lies past it, new flags false.
                while (customDesign.Count <= i)
                    customDesign.Add(false);
                customDesign[i] = true;
            }
        }
    }

    /// <summary>
    /// Marks the listed indices (comma-separated) and puts each one's probability beside it.
    /// </summary>
    static void SelectByIndex(List<bool> flags, List<string> probs, string ids, string probValues)
    {
        // An empty id list changes nothing, so absent nodes keep the default selection.
        if (ids == string.Empty)
            return;
        string[] idParts = ids.Split(',');
        string[] probParts = probValues.Split(',');
        for (int i = 0; i < idParts.Length; i++)
        {
            int index = int.Parse(idParts[i]);
            // Both lists grow to fit the index. Ids "0,3" with "40,60" on two-slot lists give four
            // slots: slot 0 "40" and slot 3 "60".
            while (flags.Count <= index)
                flags.Add(false);
            while (probs.Count <= index)
                probs.Add(string.Empty);
            flags[index] = true;
            // Missing probabilities leave the slot's existing value.
            if (i < probParts.Length)
                probs[index] = probParts[i];
        }
    }

    /// <summary>
    /// Marks the slots of the listed power ids; slotIds gives the id each slot is saved as, and
    /// the first slot of an id is taken.
    /// </summary>
    static void SelectByPowerId(List<bool> flags, List<string> probs, int[] slotIds, string ids, string probValues)
    {
        // An empty id list leaves the defaults untouched.
        if (ids == string.Empty)
            return;
        string[] idParts = ids.Split(',');
        string[] probParts = probValues.Split(',');
        for (int i = 0; i < idParts.Length; i++)
        {
            // Example: with slots {1,2,3,4,9,11,11}, id 9 maps to slot 4 and id 11 to slot 5.
            int slot = System.Array.IndexOf(slotIds, int.Parse(idParts[i]));
            // Ids not in the map are skipped, and the lists are never grown here.
            if (slot < 0)
                continue;
            flags[slot] = true;
            if (i < probParts.Length)
                probs[slot] = probParts[i];
        }
    }

    /// <summary>
    /// Moving objects are saved as the selected slots with a count, an interval and an added move
    /// for each, in slot order.
    /// </summary>
    static void ReadMovingObjects(XElement root, string name, List<bool> slots, List<string> counts, List<string> intervals, List<string> addMoves)
    {
        // The id list is the node named name. Its three value lists sit in sibling nodes with
        // "Counter", "Interval" and "AddMove" added to that name.
        string ids = ReadValue(root, name, string.Empty);
        if (ids == string.Empty)
            return;
        string[] idParts = ids.Split(',');
        string[] countParts = ReadValue(root, name + "Counter", string.Empty).Split(',');
        string[] intervalParts = ReadValue(root, name + "Interval", string.Empty).Split(',');
        string[] addMoveParts = ReadValue(root, name + "AddMove", string.Empty).Split(',');
        for (int i = 0; i < idParts.Length; i++)
        {
            // Ids are slot indices, not grown, so each must be below the list sizes SetDefaultData
            // gave.
            int slot = int.Parse(idParts[i]);
            slots[slot] = true;
            if (i < countParts.Length)
                counts[slot] = countParts[i];
            if (i < intervalParts.Length)
                intervals[slot] = intervalParts[i];
            if (i < addMoveParts.Length)
                addMoves[slot] = addMoveParts[i];
        }
    }

    /// <summary>
    /// An empty id list leaves the swipe defaults as they are.
    /// </summary>
    static void ReadSwipes(string ids, string directions, string intervals, List<bool> lines, List<string> lineDirections, List<string> lineIntervals)
    {
        if (ids == string.Empty)
            return;
        string[] idParts = ids.Split(',');
        string[] directionParts = directions.Split(',');
        string[] intervalParts = intervals.Split(',');
        for (int i = 0; i < idParts.Length; i++)
        {
            int line = int.Parse(idParts[i]);
            // All three lists grow together, new lines unselected with direction "0", so they
            // always keep the same length.
            while (lines.Count <= line)
            {
                lines.Add(false);
                lineDirections.Add("0");
                lineIntervals.Add(string.Empty);
            }
            lines[line] = true;
            // A missing direction or interval keeps the line's current value.
            if (i < directionParts.Length)
                lineDirections[line] = directionParts[i];
            if (i < intervalParts.Length)
                lineIntervals[line] = intervalParts[i];
        }
    }
}
