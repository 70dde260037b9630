using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public partial class LevelReader : MonoBehaviour
{
    /// <summary>
    /// The distance between two cells of the board, in world units.
    /// </summary>
    public const float BlockDistance = 0.7f;

    // The flowers to collect (FlowerObjectiveCount), shown in the objective bar.
    int flowerCount;

    #region Read level
    /// <summary>
    /// Reads the current level's file (LevelFile) and lays the level out: board, pieces, moves or
    /// time, stars and objectives.
    /// </summary>
    public void LoadLevel()
    {
        XDocument xDoc = LevelFile();
        if (xDoc == null)
        {
            Debug.LogError("No level file for level " + UserProfile.CurrentLevel);
            return;
        }
        ReadLevel(xDoc);
    }

    /// <summary>
    /// The current level's file: on a level tournament's map, the tournament's; otherwise the
    /// variant GetLevelXdoc picks for the player. In creator mode the creator's own file of the
    /// level and type picked in LevelSelector, when it exists.
    /// </summary>
    XDocument LevelFile()
    {
        LevelData data = LevelRecord();
        string creatorFile = Application.persistentDataPath + "/Level-" + UserProfile.LevelName + UserProfile.editorLevelType + ".xml";
        return GamePlayUI.withCreator && System.IO.File.Exists(creatorFile) ? XDocument.Load(creatorFile)
            : TournamentManager.Instance.IsTournamentLevelRunning ? LevelTournamentManager.Instance.ReadLevelFile(UserProfile.CurrentLevel)
            : GetLevelXdoc(UserProfile.CurrentLevel, data);
    }

    /// <summary>
    /// The current level's record, made first when it has none, as the fail screen makes it: a
    /// tournament level opened after a win, or any level in creator mode, where the level lists
    /// stay empty.
    /// </summary>
    static LevelData LevelRecord()
    {
        string theme = UserProfile.instance.GetCurrentRunningSpecialTheme();
        UserProfile.instance.CreatenodeWithDefaultValue(UserProfile.CurrentLevel, theme);
        return UserProfile.instance.GetLevelData(UserProfile.CurrentLevel, theme);
    }

    /// <summary>
    /// The file the board will play, for the booster screen: LevelFile picked by a reader of its
    /// own, with the type and difficulty the pick notes in the level's record put back, so that
    /// the board's own pick comes out the same. Null until the gameplay screen first opens, as
    /// the pick notes its choice there too.
    /// </summary>
    public static XDocument LevelFileToPlay()
    {
        if (GamePlayUI.instance == null)
        {
            return null;
        }
        LevelData data = LevelRecord();
        string levelType = data.LevelType;
        int difficultyBy = data.DifficultyBy;
        LevelReader reader = new GameObject("LevelReader").AddComponent<LevelReader>();
        Destroy(reader.gameObject);
        XDocument xDoc = reader.LevelFile();
        data.LevelType = levelType;
        data.DifficultyBy = difficultyBy;
        UserProfile.instance.UpdateLevelData(data, true, UserProfile.instance.GetCurrentRunningSpecialTheme());
        return xDoc;
    }

    /// <summary>
    /// Lays out a level from its XML, as the level editor writes it (GameEditor.SaveThisLevel).
    /// </summary>
    public void ReadLevel(XDocument xDoc)
    {
        GamePlay gamePlay = GamePlay.instance;
        XElement root = xDoc.Root;

        List<XElement> blockRows = root.Element("Block").Elements("BlockTag").ToList();
        List<XElement> candyRows = root.Element("Candy").Elements("CandyTag").ToList();

        ReadObjectives(root, gamePlay);
        ReadMovesOrTime(root);
        ReadStars(root, gamePlay);
        ReadFromTop(root, gamePlay);
        // The colours come after the orders and the pieces from the top, whose colours they take.
        ReadColors(root, gamePlay, candyRows);
        ReadLevelSettings(root, gamePlay);

        BuildBoard(blockRows, candyRows, gamePlay);
        ReadSticks(root, gamePlay);
        ReadPrincesses(root, gamePlay);
        ReadPositiveAreas(root, gamePlay);
        ReadRings(root, gamePlay);
        ReadFruitPizzas(root, gamePlay);
        ReadIceCreams(root, gamePlay);
        ReadTeleports(root, gamePlay);
        CountBoardObjectives(root, gamePlay);
        ShowObjectives(gamePlay);

        if (LevelNoText == null)
        {
            Transform levelNo = GamePlayUI.instance.TopPanel.transform.Find("txt-LevelNo");
            if (levelNo != null)
            {
                LevelNoText = levelNo.GetComponent<Text>();
            }
        }
        if (LevelNoText != null)
        {
            LevelNoText.text = UserProfile.CurrentLevel.ToString();
        }
    }

    /// <summary>
    /// The objective flags, in the order score, jelly, order, stone, princess, ingredient, flower,
    /// special, boss, bears, quest; a shorter list leaves the rest off.
    /// </summary>
    void ReadObjectives(XElement root, GamePlay gamePlay)
    {
        bool[] flags = root.Element("Objectives").Value.Split(',').Select(bool.Parse).ToArray();
        gamePlay.objectives = new bool[Mathf.Max(11, flags.Length)];
        flags.CopyTo(gamePlay.objectives, 0);
        gamePlay.targetScore = ReadInt(root, "TargetScore", 0);

        gamePlay.OrderDetails.Clear();
        gamePlay.OrderNoToTrack.Clear();
        if (gamePlay.objectives[2] && root.Element("Orders") != null)
        {
            List<int> orderNo = ReadIntList(root.Element("Orders").Element("No"));
            List<int> orderCounts = ReadIntList(root.Element("Orders").Element("Counts"));
            for (int i = 0; i < orderNo.Count; i++)
            {
                gamePlay.OrderDetails.Add(new OrderManager(orderNo[i], i < orderCounts.Count ? orderCounts[i] : 0));
                gamePlay.OrderNoToTrack.Add(orderNo[i]);
            }
        }
        if (gamePlay.OrderDetails.Count == 0)
        {
            gamePlay.objectives[2] = false;
        }
        TotalObjectiveCount = gamePlay.objectives.Count(o => o);

        int boss = root.Element("boss1HealthCount") != null ? 1 : root.Element("boss2HealthCount") != null ? 2 : root.Element("boss3HealthCount") != null ? 3 : 0;
        GamePlayUI.instance.SetObjectiveMode((ObjectiveMode)boss);
        gamePlay.bossNo = boss;
        if (boss != 0)
        {
            gamePlay.bossHealthCount = ReadInt(root, "boss" + boss + "HealthCount", 0);
            gamePlay.totalBoss = 1;
        }
        gamePlay.bossAttackInterval = ReadInt(root, "BossAttackInterval", 0);
    }

    /// <summary>
    /// Moves level: NoOfMoves moves. Time level: TotalTime seconds on the clock, and no moves
    /// (totalMoves -1).
    /// </summary>
    void ReadMovesOrTime(XElement root)
    {
        GamePlayUI ui = GamePlayUI.instance;
        if (root.Element("Mode").Value == "Time")
        {
            GameProcess.instance.isTimeLevel = true;
            GameProcess.instance.timeLeft = ReadInt(root, "TotalTime", 60);
            ui.totalMoves = -1;
            ui.moveCount = -1;
            ui.updateMovesCountText((int)GameProcess.instance.timeLeft);
        }
        else
        {
            GameProcess.instance.isTimeLevel = false;
            ui.totalMoves = ReadInt(root, "NoOfMoves", 25);
            ui.moveCount = ui.totalMoves;
            ui.updateMovesCountText(ui.moveCount);
        }
    }

    /// <summary>
    /// The scores of the three stars; the star bar fills up to the third.
    /// </summary>
    void ReadStars(XElement root, GamePlay gamePlay)
    {
        List<int> stars = root.Element("Star").Value.Split(',').Select(s => s.TryParseInt()).ToList();
        while (stars.Count < 3)
        {
            stars.Add(stars.Count > 0 ? stars[stars.Count - 1] : 0);
        }
        gamePlay.starTarget = stars.Take(3).ToList();
        gamePlay.totalStartTarget = gamePlay.starTarget[2] > 0 ? gamePlay.starTarget[2] : 1;
        if (gamePlay.targetScore <= 0)
        {
            // A score objective without its own target asks for the first star.
            gamePlay.targetScore = gamePlay.starTarget[0];
        }
    }

    /// <summary>
    /// The level's candy colours: the colours its orders, boss and pieces need, then the others in
    /// turn, NoOfColors in all. ColorToDisplay gives their odds, in stages that change after the
    /// numbers of moves listed in ProbCount.
    /// </summary>
    void ReadColors(XElement root, GamePlay gamePlay, List<XElement> candyRows)
    {
        gamePlay.ColorToDisplayForBoss.Clear();
        XElement bossColors = root.Element("ColorToDisplayForBoss");
        if (bossColors != null && bossColors.Element("ColorNoForBoss") != null)
        {
            gamePlay.ColorToDisplayForBoss.AddRange(ReadIntList(bossColors.Element("ColorNoForBoss")));
        }

        TotalColors = Mathf.Clamp(ReadInt(root, "NoOfColors", 6), 1, ColorsNoList.Count);
        GetOtherColorsForProbability(candyRows);
        List<int> colors = new List<int>(GetOtherColors.Take(TotalColors));
        foreach (int color in ColorsNoList)
        {
            if (colors.Count >= TotalColors)
            {
                break;
            }
            if (!colors.Contains(color))
            {
                colors.Add(color);
            }
        }
        colors.Sort();
        GameProcess.instance.ColorComb = colors;
        GameProcess.instance.ColorCombProb = new List<float>();

        ProbabilityByMove = false;
        MoveIntervals.Clear();
        ColorToDisplayProbByMove.Clear();
        XElement colorToDisplay = root.Element("ColorToDisplay");
        if (colorToDisplay != null)
        {
            MoveIntervals.AddRange(ReadIntList(colorToDisplay.Element("ProbCount")));
            foreach (XElement stage in colorToDisplay.Elements("Probability"))
            {
                ColorToDisplayProbByMove.Add(ReadIntList(stage));
            }
            if (ColorToDisplayProbByMove.Count > 0)
            {
                SetColorProb(ColorToDisplayProbByMove[0]);
            }
            ProbabilityByMove = ColorToDisplayProbByMove.Count > 1 && MoveIntervals.Count > 0;
            MoveInterval = MoveIntervals.Count > 0 ? MoveIntervals[0] : 0;
        }
    }

    /// <summary>
    /// The candy odds of one stage: one value per colour 1 to 7, of which the level's colours are
    /// taken.
    /// </summary>
    void SetColorProb(List<int> probByColor)
    {
        List<float> prob = new List<float>();
        foreach (int color in GameProcess.instance.ColorComb)
        {
            prob.Add(color - 1 < probByColor.Count ? probByColor[color - 1] : 0);
        }
        GameProcess.instance.ColorCombProb = prob.Sum() > 0 ? prob : new List<float>();
    }

    /// <summary>
    /// The candy odds move on to the stage after stage: called by GamePlay once MoveInterval moves
    /// are used. The next change comes the next stage's interval later.
    /// </summary>
    public void UpdateColorProbByMove(int stage)
    {
        if (stage + 1 < ColorToDisplayProbByMove.Count)
        {
            SetColorProb(ColorToDisplayProbByMove[stage + 1]);
        }
        if (stage + 1 < MoveIntervals.Count)
        {
            MoveInterval += MoveIntervals[stage + 1];
        }
    }

    /// <summary>
    /// The pieces that come in from the top during the level (FromTop): parallel lists of ids,
    /// counts, move intervals, columns and counters.
    /// </summary>
    void ReadFromTop(XElement root, GamePlay gamePlay)
    {
        gamePlay.topNo.Clear();
        gamePlay.topCounts.Clear();
        gamePlay.topInterval.Clear();
        gamePlay.topColumnId.Clear();
        gamePlay.topCounter.Clear();
        gamePlay.topCounterId.Clear();
        XElement fromTop = root.Element("FromTop");
        if (fromTop == null)
        {
            return;
        }
        gamePlay.topNo.AddRange(ReadIntList(fromTop.Element("No")));
        gamePlay.topCounts.AddRange(ReadIntList(fromTop.Element("Counts")));
        gamePlay.topInterval.AddRange(ReadStringList(fromTop.Element("Interval")));
        gamePlay.topColumnId.AddRange(ReadStringList(fromTop.Element("Column")));
        List<string> counters = ReadStringList(fromTop.Element("Counter"));
        for (int i = 0; i < counters.Count && i < gamePlay.topNo.Count; i++)
        {
            if (counters[i] != string.Empty && counters[i] != "-1")
            {
                gamePlay.topCounter.Add(counters[i]);
                gamePlay.topCounterId.Add(gamePlay.topNo[i]);
            }
        }
        while (gamePlay.topCounts.Count < gamePlay.topNo.Count)
        {
            gamePlay.topCounts.Add(0);
        }
        while (gamePlay.topInterval.Count < gamePlay.topNo.Count)
        {
            gamePlay.topInterval.Add("1");
        }
    }

    /// <summary>
    /// The level's other settings that the board uses as it is played.
    /// </summary>
    void ReadLevelSettings(XElement root, GamePlay gamePlay)
    {
        gamePlay.ingEntryColumns.Clear();
        gamePlay.ingEntryColumns.AddRange(ReadIntList(root.Element("IngredientEntryCol")));
        gamePlay.CandybagEntryColumns.Clear();
        gamePlay.CandybagEntryColumns.AddRange(ReadIntList(root.Element("CandybagEntryCol")));
        gamePlay.totalIng = ReadInt(root, "Ingredient", 0);
        gamePlay.ingCounter = gamePlay.totalIng;

        gamePlay.MoveAddValue = ReadInt(root, "MoveAddValue", gamePlay.MoveAddValue);
        gamePlay.BombCounterStart = ReadInt(root, "BombCounter", gamePlay.BombCounterStart);
        gamePlay.ColorBlastCount = ReadInt(root, "ColorBlast", gamePlay.ColorBlastCount);
        gamePlay.GiftBlastCount = ReadInt(root, "GiftBlast", gamePlay.GiftBlastCount);
        gamePlay.colorGeneratorCount = ReadInt(root, "colorGeneratorCount", gamePlay.colorGeneratorCount);
        gamePlay.changeInSequence = root.Element("changeInSequence") != null && root.Element("changeInSequence").Value.ToLower() == "true";

        gamePlay.topSpiderCounter = ReadInt(root, "topSpiderCounter", 0);
        gamePlay.topSpiderInterval = Mathf.Max(1, ReadInt(root, "topSpiderInterval", 1));
        gamePlay.topSpiderAddMove = ReadInt(root, "topSpiderAddMove", 0);
        gamePlay.spiderInterval = ReadInt(root, "spiderBugMove", 0);

        gamePlay.posAreaPowersList = ReadIntList(root.Element("PosAreaPowerList"));
        gamePlay.posAreaPowersProb = ReadFloatList(root.Element("PosAreaPowerProb"));
        gamePlay.GiftSurprisePowersList = ReadIntList(root.Element("GiftSurprisePowerList"));
        gamePlay.GiftSurprisePowersProb = ReadFloatList(root.Element("GiftSurprisePowerProb"));
        gamePlay.spiderSurprise = ReadIntList(root.Element("spiderSurprise"));
        gamePlay.spiderSurpriseProb = ReadFloatList(root.Element("spiderSurpriseProb"));
        gamePlay.bossAttacksList = ReadIntList(root.Element("bossAttacksList"));
        gamePlay.bossAttacksListProb = ReadFloatList(root.Element("bossAttacksListProb"));
        gamePlay.dirForMegaBlast = ReadIntList(root.Element("dirForMegaBlast"));
        gamePlay.dirForMegaBlastProb = ReadFloatList(root.Element("dirForMegaBlastProb"));

        ReadMovingObjects(root, "top", gamePlay.topMovingObjId, gamePlay.topMovingObjCount, gamePlay.topMovingObjInterval, gamePlay.topMovingObjAddMove, gamePlay.topMovingObjAddCounter, gamePlay.topMovingObjEntryColumn);
        ReadMovingObjects(root, "bottom", gamePlay.bottomMovingObjId, gamePlay.bottomMovingObjCount, gamePlay.bottomMovingObjInterval, gamePlay.bottomMovingObjAddMove, gamePlay.bottomMovingObjAddCounter, gamePlay.bottomMovingObjEntryColumn);
    }

    /// <summary>
    /// The moving objects that enter from one edge ("top" or "bottom"): the ids ("…MovingObj"),
    /// how many, after how many moves, the move count of an extra one, and the entry columns.
    /// </summary>
    void ReadMovingObjects(XElement root, string edge, List<int> ids, List<int> counts, List<string> intervals, List<int> addMoves, List<int> addCounters, List<string> entryColumns)
    {
        ids.Clear();
        counts.Clear();
        intervals.Clear();
        addMoves.Clear();
        addCounters.Clear();
        entryColumns.Clear();
        ids.AddRange(ReadIntList(root.Element(edge + "MovingObj")));
        counts.AddRange(ReadIntList(root.Element(edge + "MovingObjCounter")));
        intervals.AddRange(ReadStringList(root.Element(edge + "MovingObjInterval")));
        addMoves.AddRange(ReadIntList(root.Element(edge + "MovingObjAddMove")));
        string entryName = "movingObj" + char.ToUpper(edge[0]) + edge.Substring(1) + "EntryCol";
        entryColumns.AddRange(ReadStringList(root.Element(entryName)));
        for (int i = 0; i < ids.Count; i++)
        {
            if (counts.Count <= i)
            {
                counts.Add(1);
            }
            if (intervals.Count <= i)
            {
                intervals.Add("1");
            }
            if (addMoves.Count <= i)
            {
                addMoves.Add(0);
            }
            addCounters.Add(addMoves[i]);
        }
    }
    #endregion

    #region Board
    /// <summary>
    /// One cell for each entry of the BlockTag rows (row 0 at the top), with its piece from the
    /// CandyTag rows: the cell's type is the block id (0 no cell, 42 double jelly, 43 jelly, 46
    /// plain ...); candy 0 is a candy of a random colour that makes no match with the ones placed
    /// before it, 1 to 7 a candy of that colour, other ids the level's special pieces.
    /// </summary>
    void BuildBoard(List<XElement> blockRows, List<XElement> candyRows, GamePlay gamePlay)
    {
        Transform blockRoot = GameProcess.instance.blockRoot;
        int rows = blockRows.Count;
        int cols = blockRows.Max(o => o.Value.Split(',').Length);
        gamePlay.TotalRowCount = rows;
        gamePlay.TotalColumnCount = cols;
        gamePlay._BlockList.Clear();
        gamePlay.totalBlockList.Clear();
        gamePlay.totalUsebleBlockList.Clear();

        int[,] placedColors = new int[rows, cols];
        for (int row = 0; row < rows; row++)
        {
            string[] blockIds = blockRows[row].Value.Split(',');
            string[] candyIds = row < candyRows.Count ? candyRows[row].Value.Split(',') : new string[0];
            List<BlockManager> rowBlocks = new List<BlockManager>();
            for (int col = 0; col < cols; col++)
            {
                int blockType = col < blockIds.Length ? blockIds[col].Trim().TryParseInt(0) : 0;
                int candyId = col < candyIds.Length ? candyIds[col].Trim().TryParseInt(0) : 0;
                Vector3 position = new Vector3((col - (cols - 1) / 2f) * BlockDistance, ((rows - 1) / 2f - row) * BlockDistance, 0f);

                BlockManager b;
                if (blockType > 2)
                {
                    GameObject block = (GameObject)Instantiate(GamePlayUI.instance.PrefabBlock);
                    block.name = row + "_" + col;
                    block.tag = blockType.ToString();
                    block.transform.SetParent(blockRoot, false);
                    block.transform.localPosition = position;
                    if (GamePlayUI.instance.PrefabBgBox != null)
                    {
                        GameObject bgBox = (GameObject)Instantiate(GamePlayUI.instance.PrefabBgBox);
                        bgBox.name = "BgBox(Clone)";
                        bgBox.transform.SetParent(block.transform, false);
                        bgBox.transform.localPosition = new Vector3(0f, 0f, 0.5f);
                    }
                    // The dimmed cover the tutorials (BlackBgHelp) show over the cells they point at.
                    if (GamePlayUI.instance.PrefabBlackBgBlock != null)
                    {
                        GameObject blackBg = (GameObject)Instantiate(GamePlayUI.instance.PrefabBlackBgBlock);
                        blackBg.transform.SetParent(block.transform, false);
                        blackBg.SetActive(false);
                    }
                    Transform jellyRoot = block.transform.Find("root");
                    tk2dSprite inner = jellyRoot.Find("Jelly_Inner").GetComponent<tk2dSprite>();
                    tk2dSprite outer = jellyRoot.Find("Jelly_Outer").GetComponent<tk2dSprite>();
                    // The cell takes the outer sprite for its cover and the inner one for its
                    // jelly.
                    b = new BlockManager(block.transform, null, row, col, outer, inner, blockType);
                    SetCellLook(b);
                    // Where a candy bag leaving the bottom of its column sinks to.
                    LayObject(LayObject(block.transform, "candyBagTeleport", Vector3.zero, 0).transform, "mask", new Vector3(0f, -BlockDistance / 2f, 0f), 0);
                }
                else
                {
                    GameObject hole = new GameObject(row + "_" + col);
                    hole.transform.SetParent(blockRoot, false);
                    hole.transform.localPosition = position;
                    b = new BlockManager();
                    b._Block = hole.transform;
                    b._RowID = row;
                    b._ColumnID = col;
                    b._BlockType = blockType;
                }
                rowBlocks.Add(b);
                gamePlay.totalBlockList.Add(b);
                if (blockType > 2)
                {
                    gamePlay.totalUsebleBlockList.Add(b);
                }

                if (blockType > 2 && ((blockType > 41 && blockType < 52) || blockType > 90))
                {
                    PlaceCandy(b, candyId, placedColors, gamePlay);
                }
            }
            gamePlay._BlockList.Add(rowBlocks);
        }

        // Each cell knows its neighbours (holes included); row 0 is the top row.
        for (int row = 0; row < rows; row++)
        {
            for (int col = 0; col < cols; col++)
            {
                BlockManager b = gamePlay._BlockList[row][col];
                if (row > 0)
                {
                    b.initUpAdjacentBlock(gamePlay._BlockList[row - 1][col]);
                }
                if (row < rows - 1)
                {
                    b.initDownAdjacentBlock(gamePlay._BlockList[row + 1][col]);
                }
                if (col > 0)
                {
                    b.initLeftAdjacentBlock(gamePlay._BlockList[row][col - 1]);
                }
                if (col < cols - 1)
                {
                    b.initRightAdjacentBlock(gamePlay._BlockList[row][col + 1]);
                }
                b._LeftUpperAdjacentBlock = row > 0 && col > 0 ? gamePlay._BlockList[row - 1][col - 1] : null;
                b._RightUpperAdjacentBlock = row > 0 && col < cols - 1 ? gamePlay._BlockList[row - 1][col + 1] : null;
                b._LeftDownAdjacentBlock = row < rows - 1 && col > 0 ? gamePlay._BlockList[row + 1][col - 1] : null;
                b._RightDownAdjacentBlock = row < rows - 1 && col < cols - 1 ? gamePlay._BlockList[row + 1][col + 1] : null;
            }
        }
        gamePlay.setBottomBoarder();
    }

    /// <summary>
    /// Shows the cell's jelly: two layers (42, 44), one (43, 45) or none; the cover sprite shows
    /// only on the cells that have one.
    /// </summary>
    void SetCellLook(BlockManager b)
    {
        switch (b._BlockType)
        {
            case 42:
            case 44:
                b._BlockInnerSprite.gameObject.SetActive(true);
                b._BlockInnerSprite.SetSprite("DoubleJelly");
                break;
            case 43:
            case 45:
                b._BlockInnerSprite.gameObject.SetActive(true);
                b._BlockInnerSprite.SetSprite("Jelly");
                break;
            default:
                b._BlockInnerSprite.gameObject.SetActive(false);
                break;
        }
        bool covered = b._BlockType < 42 || (b._BlockType > 47 && b._BlockType != 46);
        b._BlockOuterSprite.gameObject.SetActive(covered);
        if (covered)
        {
            b._BlockOuterSprite.SetSprite("Block_" + b._BlockType);
        }
    }

    /// <summary>
    /// The piece at the start of the level on cell b: a plain candy (candy id 0 a random colour, 1
    /// to 7 that colour) or a special piece.
    /// </summary>
    void PlaceCandy(BlockManager b, int candyId, int[,] placedColors, GamePlay gamePlay)
    {
        int color;
        if (candyId >= 1 && candyId <= 7)
        {
            color = candyId;
        }
        else
        {
            color = gamePlay.getCandyAsPerProb();
            // Up to ten draws for a colour that does not make three in a row with the two candies
            // placed left of it or above it.
            for (int attempt = 0; attempt < 10 && MakesLine(placedColors, b._RowID, b._ColumnID, color); attempt++)
            {
                color = GameProcess.instance.ColorComb[Random.Range(0, GameProcess.instance.ColorComb.Count)];
            }
        }
        GameObject candy = CandyGenerator.instance.GetNewCandy(color);
        candy.transform.localPosition = new Vector3(b._Block.localPosition.x, b._Block.localPosition.y, gamePlay.getCandyLocalPosByRow(b._RowID));
        b._Candy = candy;
        placedColors[b._RowID, b._ColumnID] = color;
        if (candyId > 7)
        {
            gamePlay.PlaceLevelPiece(b, candyId);
            placedColors[b._RowID, b._ColumnID] = 0;
        }
    }

    static bool MakesLine(int[,] placedColors, int row, int col, int color)
    {
        bool left = col >= 2 && placedColors[row, col - 1] == color && placedColors[row, col - 2] == color;
        bool up = row >= 2 && placedColors[row - 1, col] == color && placedColors[row - 2, col] == color;
        return left || up;
    }

    /// <summary>
    /// The sticks between side by side cells (Stick elements: the two cells, whether it breaks and
    /// how many hits it takes).
    /// </summary>
    void ReadSticks(XElement root, GamePlay gamePlay)
    {
        gamePlay.groupOfStick.Clear();
        foreach (XElement stick in root.Elements("Stick"))
        {
            int row1 = ReadInt(stick, "Block1Row", -1);
            int col1 = ReadInt(stick, "Block1Col", -1);
            int row2 = ReadInt(stick, "Block2Row", -1);
            int col2 = ReadInt(stick, "Block2Col", -1);
            if (row1 < 0 || col1 < 0 || row2 < 0 || col2 < 0 || row1 >= gamePlay.TotalRowCount || row2 >= gamePlay.TotalRowCount
                || col1 >= gamePlay.TotalColumnCount || col2 >= gamePlay.TotalColumnCount || Mathf.Abs(row1 - row2) + Mathf.Abs(col1 - col2) != 1)
            {
                continue;
            }
            bool breakable = stick.Element("IsBreakable") != null && stick.Element("IsBreakable").Value.ToLower() == "true";
            BlockManager first = gamePlay._BlockList[row1][col1];
            BlockManager second = gamePlay._BlockList[row2][col2];
            StickManager stickManager = new StickManager(first, second, breakable, GameProcess.instance.blockRoot, breakable ? ReadInt(stick, "Count", 1) : 1);
            // The stick lies on the edge between the two cells: upright between a row's cells
            // (direction 0), flat between a column's.
            Vector3 middle = (first._Block.localPosition + second._Block.localPosition) / 2f;
            stickManager._Stick.transform.localPosition = new Vector3(middle.x, middle.y, stickManager._Stick.transform.localPosition.z);
            stickManager.setDirection(row1 == row2 ? 0 : 1);
            if (row1 != row2)
            {
                stickManager._Stick.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
            }
            gamePlay.groupOfStick.Add(stickManager);
            gamePlay.isStickUsed = true;
        }
    }

    /// <summary>
    /// The birds (princesses), each under a cover of cells: PrincessBlockX/Y its top row and left
    /// column, PrincessSizeRow its shape as the editor numbers it (1-3 two rows by two columns, 4-6
    /// 2x3, 7-9 3x2, 10-12 2x4, 13-15 4x2; a custom design has "10" before it). Each cell of a
    /// cover gets the bird's part ("princess") with its glass over it; the bird is free once the
    /// glass is off every cell of its cover.
    /// </summary>
    void ReadPrincesses(XElement root, GamePlay gamePlay)
    {
        gamePlay.princessBlocks.Clear();
        gamePlay.princessBlocksList.Clear();
        List<int> rowsAt = ReadIntList(root.Element("PrincessBlockX"));
        List<int> colsAt = ReadIntList(root.Element("PrincessBlockY"));
        List<string> shapes = ReadStringList(root.Element("PrincessSizeRow"));
        for (int i = 0; i < rowsAt.Count && i < colsAt.Count && i < shapes.Count; i++)
        {
            int shape = (shapes[i].Length > 2 && shapes[i].StartsWith("10") ? shapes[i].Substring(2) : shapes[i]).TryParseInt(0);
            if (shape < 1 || shape > 15)
            {
                continue;
            }
            int rows = new[] { 2, 2, 3, 2, 4 }[(shape - 1) / 3];
            int cols = new[] { 2, 3, 2, 4, 2 }[(shape - 1) / 3];
            List<BlockManager> cover = new List<BlockManager>();
            for (int row = rowsAt[i]; row < rowsAt[i] + rows && row < gamePlay.TotalRowCount; row++)
            {
                for (int col = colsAt[i]; col < colsAt[i] + cols && col < gamePlay.TotalColumnCount; col++)
                {
                    BlockManager b = gamePlay._BlockList[row][col];
                    GameObject princess = new GameObject("princess");
                    princess.AddComponent<tk2dSprite>().SetSprite((cover.Count + 1).ToString());
                    princess.transform.SetParent(b._Block, false);
                    princess.transform.localPosition = new Vector3(0f, 0f, -0.5f);
                    GameObject glass = new GameObject("glass");
                    glass.AddComponent<tk2dSprite>().SetSprite("glass");
                    glass.transform.SetParent(princess.transform, false);
                    new GameObject("glassObject").transform.SetParent(glass.transform, false);
                    cover.Add(b);
                }
            }
            gamePlay.princessBlocks.Add(cover);
            gamePlay.princessBlocksList.Add(new List<BlockManager>(cover));
        }
        gamePlay.totalPrincess = gamePlay.princessBlocks.Count;
        gamePlay.princessCounter = gamePlay.totalPrincess;
    }

    /// <summary>
    /// The positive areas, where a match may make a power at random: posAreaX/Y the top row and
    /// left column of each, posAreaWidth its columns, posAreaHeight its rows.
    /// </summary>
    void ReadPositiveAreas(XElement root, GamePlay gamePlay)
    {
        gamePlay.positiveAreas.Clear();
        List<int> rowsAt = ReadIntList(root.Element("posAreaX"));
        List<int> colsAt = ReadIntList(root.Element("posAreaY"));
        List<int> widths = ReadIntList(root.Element("posAreaWidth"));
        List<int> heights = ReadIntList(root.Element("posAreaHeight"));
        for (int i = 0; i < rowsAt.Count && i < colsAt.Count && i < widths.Count && i < heights.Count; i++)
        {
            gamePlay.positiveAreas.Add(CellsIn(gamePlay.totalUsebleBlockList, rowsAt[i], colsAt[i], heights[i], widths[i]));
        }
    }

    /// <summary>
    /// The rings (big worms) on cells of type 32, two rows by two columns: RingBlockX/Y the top
    /// row and left column of each, RingBlockHealth its hits. The top left cell holds the ring and
    /// its health.
    /// </summary>
    void ReadRings(XElement root, GamePlay gamePlay)
    {
        gamePlay.ringggBlocksList.Clear();
        List<int> rowsAt = ReadIntList(root.Element("RingBlockX"));
        List<int> colsAt = ReadIntList(root.Element("RingBlockY"));
        List<int> healths = ReadIntList(root.Element("RingBlockHealth"));
        for (int i = 0; i < rowsAt.Count && i < colsAt.Count && i < healths.Count; i++)
        {
            List<BlockManager> cells = LayPiece(gamePlay, gamePlay.ringggBlocksList, rowsAt[i], colsAt[i], 2, 2);
            if (cells != null)
            {
                GameObject ring = LayObject(cells[0]._Block, "ring", PieceCentre(2, 2), healths[i]);
                ring.AddComponent<bigWormAnim>().totalWormHealth = healths[i];
                LayObject(cells[0]._Block, "health", PieceCentre(2, 2), 0).AddComponent<TextMesh>().text = healths[i].ToString();
            }
        }
    }

    /// <summary>
    /// The fruit pizzas on cells of type 32: FruitPizzaBlockX/Y the top row and left column of
    /// each, FruitPizzaId its size (1 two rows by two columns, 2 3x2, 3 2x3). A pizza has a slice
    /// per cell, one taken by each hit; the top left cell holds the pizza and its slices left,
    /// tagged with the id.
    /// </summary>
    void ReadFruitPizzas(XElement root, GamePlay gamePlay)
    {
        gamePlay.fruitPizzaBlocksList.Clear();
        List<int> rowsAt = ReadIntList(root.Element("FruitPizzaBlockX"));
        List<int> colsAt = ReadIntList(root.Element("FruitPizzaBlockY"));
        List<int> ids = ReadIntList(root.Element("FruitPizzaId"));
        for (int i = 0; i < rowsAt.Count && i < colsAt.Count && i < ids.Count; i++)
        {
            int rows = ids[i] == 2 ? 3 : 2;
            int cols = ids[i] == 3 ? 3 : 2;
            List<BlockManager> cells = LayPiece(gamePlay, gamePlay.fruitPizzaBlocksList, rowsAt[i], colsAt[i], rows, cols);
            if (cells != null)
            {
                GameObject pizza = LayObject(cells[0]._Block, "fruitPizza", PieceCentre(rows, cols), 0);
                LayObject(pizza.transform, "fruitPizza" + ids[i], Vector3.zero, cells.Count).AddComponent<Animator>();
                GameObject health = LayObject(cells[0]._Block, "health", PieceCentre(rows, cols), 0);
                health.tag = ids[i].ToString();
                health.AddComponent<TextMesh>().text = cells.Count.ToString();
            }
        }
    }

    /// <summary>
    /// The ice creams (popsicles) on cells of type 32, under glass: IceCreamBlockX/Y the top row
    /// and left column of each, IceCreamShape its shape (in fives: 1-5 two rows by two columns,
    /// 6-10 3x2, 11-15 2x3, 16-20 4x2, 21-25 2x4, 26-30 2x2), IceCreamBlockHealth its hits. The
    /// top left cell holds the popsicle, with its glass and the five cracks, and its health,
    /// tagged with the health at the start.
    /// </summary>
    void ReadIceCreams(XElement root, GamePlay gamePlay)
    {
        gamePlay.iceCreamBlocksList.Clear();
        List<int> rowsAt = ReadIntList(root.Element("IceCreamBlockX"));
        List<int> colsAt = ReadIntList(root.Element("IceCreamBlockY"));
        List<int> shapes = ReadIntList(root.Element("IceCreamShape"));
        List<int> healths = ReadIntList(root.Element("IceCreamBlockHealth"));
        for (int i = 0; i < rowsAt.Count && i < colsAt.Count && i < shapes.Count && i < healths.Count; i++)
        {
            if (shapes[i] < 1 || shapes[i] > 30)
            {
                continue;
            }
            int group = (shapes[i] - 1) / 5;
            int rows = new[] { 2, 3, 2, 4, 2, 2 }[group];
            int cols = new[] { 2, 2, 3, 2, 4, 2 }[group];
            List<BlockManager> cells = LayPiece(gamePlay, gamePlay.iceCreamBlocksList, rowsAt[i], colsAt[i], rows, cols);
            if (cells != null)
            {
                GameObject popsicle = LayObject(cells[0]._Block, "popsicle", PieceCentre(rows, cols), 0);
                GameObject popsicleRoot = LayObject(popsicle.transform, "root", Vector3.zero, 0);
                popsicleRoot.AddComponent<Animator>();
                string size = new[] { "2x2_", "3x2_", "3x2_", "4x2_", "4x2_", "2x2_" }[group];
                LayObject(popsicleRoot.transform, "popsicle", Vector3.zero, 0).AddComponent<tk2dSprite>().SetSprite(size + ((shapes[i] - 1) % 5 + 1));
                GameObject glass = LayObject(popsicleRoot.transform, "glass", Vector3.zero, 0);
                glass.AddComponent<tk2dSprite>().SetSprite("glass");
                for (int crack = 1; crack <= 5; crack++)
                {
                    LayObject(glass.transform, "crack" + crack, Vector3.zero, 0).SetActive(false);
                }
                GameObject border = LayObject(popsicle.transform, "popcicle-boder", Vector3.zero, 0);
                border.AddComponent<ParticleSystemRenderer>();
                LayObject(border.transform, "smoke", Vector3.zero, 0).AddComponent<ParticleSystemRenderer>();
                border.SetActive(false);
                GameObject health = LayObject(cells[0]._Block, "health", PieceCentre(rows, cols), 0);
                health.tag = healths[i].ToString();
                health.AddComponent<TextMeshPro>().SetText(healths[i].ToString());
            }
        }
    }

    /// <summary>
    /// The teleporters (teleportBlocks: "row_col" cells joined by ";"), in pairs: what goes in at
    /// the first of a pair comes out at the second. Each pair has its fall path: the entry's
    /// column from the top down to the entry, then the exit's column from the exit down. Both
    /// cells get the teleporter with its mask.
    /// </summary>
    void ReadTeleports(XElement root, GamePlay gamePlay)
    {
        gamePlay.teleportObjectsList.Clear();
        gamePlay.teleportColumns.Clear();
        XElement teleports = root.Element("teleportBlocks");
        List<BlockManager> cells = new List<BlockManager>();
        foreach (string cell in teleports != null ? teleports.Value.Split(';') : new string[0])
        {
            string[] at = cell.Split('_');
            BlockManager b = at.Length == 2 ? gamePlay.totalBlockList.Find(o => o._RowID == at[0].TryParseInt(-1) && o._ColumnID == at[1].TryParseInt(-1)) : null;
            if (b != null)
            {
                cells.Add(b);
            }
        }
        for (int i = 0; i + 1 < cells.Count; i += 2)
        {
            BlockManager entry = cells[i];
            BlockManager exit = cells[i + 1];
            gamePlay.teleportObjectsList.Add(new List<BlockManager> { entry, exit });
            List<BlockManager> path = gamePlay.totalBlockList.FindAll(o => o._ColumnID == entry._ColumnID && o._RowID <= entry._RowID);
            path.AddRange(gamePlay.totalBlockList.FindAll(o => o._ColumnID == exit._ColumnID && o._RowID >= exit._RowID));
            gamePlay.teleportColumns.Add(path);
            foreach (BlockManager b in new[] { entry, exit })
            {
                GameObject teleport = LayObject(b._Block, "teleport", Vector3.zero, 0);
                LayObject(teleport.transform, "mask", new Vector3(0f, -BlockDistance / 2f, 0f), 0);
            }
        }
    }

    /// <summary>
    /// The cells of a piece rows by cols whose top left cell is at row, col, added to pieces;
    /// null when it lies off the board.
    /// </summary>
    static List<BlockManager> LayPiece(GamePlay gamePlay, List<List<BlockManager>> pieces, int row, int col, int rows, int cols)
    {
        List<BlockManager> cells = CellsIn(gamePlay.totalBlockList, row, col, rows, cols);
        if (cells.Count == 0)
        {
            return null;
        }
        pieces.Add(cells);
        return cells;
    }

    static List<BlockManager> CellsIn(List<BlockManager> blocks, int row, int col, int rows, int cols)
    {
        return blocks.FindAll(b => b._RowID >= row && b._RowID < row + rows && b._ColumnID >= col && b._ColumnID < col + cols);
    }

    /// <summary>
    /// Where a piece rows by cols shows, from its top left cell: over the middle of its cells.
    /// </summary>
    static Vector3 PieceCentre(int rows, int cols)
    {
        return new Vector3((cols - 1) * BlockDistance / 2f, -(rows - 1) * BlockDistance / 2f, -0.1f);
    }

    /// <summary>
    /// A part named name laid on parent at localPosition, with parts children ("1", "2" ...), one
    /// per hit or slice it shows.
    /// </summary>
    static GameObject LayObject(Transform parent, string name, Vector3 localPosition, int parts)
    {
        GameObject obj = new GameObject(name);
        obj.transform.SetParent(parent, false);
        obj.transform.localPosition = localPosition;
        for (int i = 1; i <= parts; i++)
        {
            new GameObject(i.ToString()).transform.SetParent(obj.transform, false);
        }
        return obj;
    }

    /// <summary>
    /// The objective counts: the jelly layers to clear (LockObjectiveCount, or every layer on the
    /// board), the stones, the orders whose count is 0 (as many as the board holds).
    /// </summary>
    void CountBoardObjectives(XElement root, GamePlay gamePlay)
    {
        int jellyLayers = 0;
        foreach (BlockManager b in gamePlay.totalUsebleBlockList)
        {
            if (b._BlockType == 42 || b._BlockType == 44)
            {
                jellyLayers += 2;
            }
            else if (b._BlockType == 43 || b._BlockType == 45)
            {
                jellyLayers += 1;
            }
        }
        totalJelly = jellyLayers;
        gamePlay.onBoardJelly = jellyLayers;
        XElement jellyCount = root.Element("JellyObjectiveCount") ?? root.Element("LockObjectiveCount");
        gamePlay.jellyCounter = jellyCount != null ? jellyCount.Value.TryParseInt(jellyLayers) : jellyLayers;
        if (gamePlay.objectives[1] && gamePlay.jellyCounter <= 0)
        {
            gamePlay.jellyCounter = jellyLayers;
        }
        gamePlay.stoneCounter = ReadInt(root, "StoneObjectiveCount", 0);
        gamePlay.totalStone = gamePlay.stoneCounter;
        flowerCount = ReadInt(root, "FlowerObjectiveCount", 0);
        foreach (OrderManager order in gamePlay.OrderDetails)
        {
            if (order.totalCount == 0)
            {
                order.totalCount = CountOnBoard(order.OrderNo, gamePlay);
            }
        }
    }

    /// <summary>
    /// How many pieces of an order the board holds at the start: the candies of its colour (orders
    /// below 7), the ice creams (10), the spread jam cells (11), the pizzas' slices (12), the locks
    /// (24), the frozen fruits (29), the rings (32), the three-layer jellies (53); 0 for others.
    /// </summary>
    static int CountOnBoard(int orderNo, GamePlay gamePlay)
    {
        List<BlockManager> cells = gamePlay.totalUsebleBlockList;
        switch (orderNo)
        {
            case 10: return gamePlay.iceCreamBlocksList.Count;
            case 11: return cells.Count(o => o._BlockType == 5 || o._BlockType == 6);
            case 12: return gamePlay.fruitPizzaBlocksList.Sum(o => o.Count);
            case 24: return cells.Count(o => o._Candy != null && o._Candy.name.EndsWith(",lock"));
            case 29: return cells.Count(o => o._BlockType == 24);
            case 32: return gamePlay.ringggBlocksList.Count;
            case 53: return cells.Count(o => o._BlockType >= 52 && o._BlockType <= 54);
        }
        return orderNo < 7 ? cells.Count(o => o._Candy != null && o._Candy.name.StartsWith("Candy_" + (orderNo + 1))) : 0;
    }

    /// <summary>
    /// Puts the objectives in the slots of the objective bar (objective-1 to objective-4), named as
    /// the board looks for them: ObjScore, ObjJelly, ObjStone, img-gameobjective-N for order N,
    /// ObjIng; each with its count.
    /// </summary>
    void ShowObjectives(GamePlay gamePlay)
    {
        Transform objectiveRoot = GamePlayUI.instance.ObjectiveRoot;
        if (objectiveRoot == null)
        {
            return;
        }
        // The slots the previous level filled are free again.
        int slot = 1;
        foreach (Transform item in objectiveRoot)
        {
            item.gameObject.SetActive(false);
            item.name = "objective-" + slot++;
        }
        bool[] objectives = gamePlay.objectives;
        if (objectives[1])
        {
            SetObjectiveSlot(objectiveRoot, "ObjJelly", "objLayer", gamePlay.jellyCounter);
        }
        if (objectives[3])
        {
            SetObjectiveSlot(objectiveRoot, "ObjStone", "objWalnut", gamePlay.stoneCounter);
        }
        if (objectives[6])
        {
            SetObjectiveSlot(objectiveRoot, "ObjFlower", "objFlower", flowerCount);
        }
        if (objectives[4])
        {
            SetObjectiveSlot(objectiveRoot, "ObjPrincess", "bird-1", gamePlay.princessCounter);
        }
        if (objectives[2])
        {
            foreach (OrderManager order in gamePlay.OrderDetails)
            {
                SetObjectiveSlot(objectiveRoot, "img-gameobjective-" + order.OrderNo, order.OrderNo < 7 ? "Candy_" + (order.OrderNo + 1) : "obj_" + order.OrderNo, order.totalCount);
            }
        }
        if (objectives[5])
        {
            SetObjectiveSlot(objectiveRoot, "ObjIng", "objFish", gamePlay.ingCounter);
        }
        if (objectives[0] && !objectives[1] && !objectives[2] && !objectives[3] && !objectives[5])
        {
            SetObjectiveSlot(objectiveRoot, "ObjScore", "objScore", gamePlay.targetScore);
        }
    }

    void SetObjectiveSlot(Transform objectiveRoot, string slotName, string spriteName, int count)
    {
        for (int i = 1; i <= 4; i++)
        {
            Transform item = objectiveRoot.Find("objective-" + i);
            if (item != null && !item.gameObject.activeSelf)
            {
                item.gameObject.SetActive(true);
                item.name = slotName;
                Transform image = item.Find("img-objective");
                if (image != null && image.GetComponent<Image>() != null)
                {
                    image.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", spriteName);
                }
                Transform countText = item.Find("txt-Count");
                if (countText != null && countText.GetComponent<Text>() != null)
                {
                    countText.GetComponent<Text>().text = count.ToString();
                }
                return;
            }
        }
    }
    #endregion

    #region Values
    static int ReadInt(XElement parent, string name, int defaultValue)
    {
        XElement element = parent.Element(name);
        return element != null ? element.Value.Trim().TryParseInt(defaultValue) : defaultValue;
    }

    static List<string> ReadStringList(XElement element)
    {
        if (element == null || element.Value.Trim() == string.Empty)
        {
            return new List<string>();
        }
        return element.Value.Split(',').Select(s => s.Trim()).ToList();
    }

    static List<int> ReadIntList(XElement element)
    {
        return ReadStringList(element).Select(s => s.TryParseInt()).ToList();
    }

    static List<float> ReadFloatList(XElement element)
    {
        return ReadStringList(element).Select(s => s.TryParseFloat()).ToList();
    }
    #endregion
}
