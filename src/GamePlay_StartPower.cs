/*
 * Places boosters on the board when a level starts, covering both boosters the player picked and
 * boosters given free, and also places a power earned by watching a video.
 * PlaceSelectedBoostPowers shuffles the normal candy blocks and walks
 * GameProcess.instance.powerDetails from the highest power_id down. Each placed copy takes the
 * next shuffled block. A chosen copy lowers the matching UserProfile stock by one, while a free
 * copy leaves the stock alone. Each copy also updates and stores the level's LevelData usage
 * counters. Input stays disabled while copies land, and the user XML is written at the end.
 * callWatchVideoRewardAnim reads UserProfile.watchedVideoRewardID and clears it once it runs, but
 * keeps it and sets shouldCallVideoRewardPowers when fewer than five normal candies are on the
 * board.
 */
using DG.Tweening;
using LannoLin.Controllers;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
public partial class GamePlay : MonoBehaviour
{
    /// <summary>
    /// Runs as a coroutine, and each copy yields its own delays so the placements play one after
    /// another. Every copy uses up one shuffled block, including the +3 moves (6) and id 11 copies,
    /// because a candy number is read before the id is checked. So there must be at least as many
    /// normal blocks as copies, or NormalBlocks[BlockIndex] throws. With an empty block list
    /// nothing is placed, but input is still re-enabled and the XML still saved.
    /// </summary>
    private IEnumerator PlaceSelectedBoostPowers()
    {
        // Input is blocked from here until EnableInput near the end of this method, after every
        // copy has been handled.
        InputController.Instance.DisableInput();
        List<BlockManager> NormalBlocks = GetNormalCandyBlock();
        if (NormalBlocks.Count > 0)
        {
            // The shuffle makes the targets random; BlockIndex then walks this shuffled order from
            // 0, one block per placed copy.
            ShuffleGenericList(NormalBlocks);
            int BlockIndex = 0;

            // Sorts and reassigns the shared list on GameProcess.instance, so anything that reads
            // it later sees this order. Example: ids 6, 8, 80, 7 become 80, 8, 7, 6, so the id 80
            // copy lands first and the +3 moves copy last.
            GameProcess.instance.powerDetails = GameProcess.instance.powerDetails.OrderByDescending(p => p.power_id).ToList();
            foreach (PowerDetails p in GameProcess.instance.powerDetails)
            {
                // Entries that are neither chosen nor carrying free copies are skipped, and they
                // use no block.
                if (p.isUsed || p.isGetFreePower)
                {
                    bool isNotFreePower = true;
                    bool isAssingReward = false;
                    // The bound uses <=, so pass 0 is for the chosen copy and passes
                    // 1..GetFreePowerCount are for free copies. The bound is taken before the
                    // loop, so decrementing the count inside it does not shrink the bound.
                    int freeCount = p.GetFreePowerCount;
                    // Example: isUsed true and GetFreePowerCount 2 give passes 0, 1 and 2. Pass 0
                    // places the chosen copy and charges stock. Pass 1 leaves the count at 1 with
                    // isGetFreePower still true. Pass 2 leaves the count at 0 with isGetFreePower
                    // false. Three blocks are used. With isUsed false, pass 0 matches neither
                    // branch and uses no block.
                    for (int CountData = 0; CountData <= freeCount; CountData++)
                    {
                        // Reset on every pass so a free pass never charges stock and a pass
                        // that matches no branch places nothing.
                        isNotFreePower = true;
                        isAssingReward = false;
                        if((CountData == 0 && p.isUsed))
                        {
                            isAssingReward = true;
                        }
                        else if (CountData > 0 && p.isGetFreePower && p.GetFreePowerCount > 0)
                        {
                            // isGetFreePower is cleared once the last free copy is taken.
                            p.isGetFreePower = p.GetFreePowerCount > 1;
                            p.GetFreePowerCount--;
                            isNotFreePower = false;
                            isAssingReward = true;
                        }
                        if (isAssingReward)
                        {
                            LevelData data = null;
                            data = UserProfile.instance.GetLevelData(UserProfile.CurrentLevel,
                                                             UserProfile.instance.GetCurrentRunningSpecialTheme());
                            if (data != null)
                            {
                                data.BoostPowerUsed++;
                            }
                            // The candy number is the single character at index 6 of the candy
                            // object's name. int.Parse throws FormatException if that character is
                            // not a digit, and Substring throws if the name is shorter than seven
                            // characters.
                            int candyNo = int.Parse((NormalBlocks[BlockIndex]._Candy).name.Substring(6, 1));
                            // At most one id branch below runs. An id that matches none still uses
                            // the block, advances BlockIndex and has already raised
                            // BoostPowerUsed.
                            if (p.power_id == 7)
                            {
                                // Rainbow
                                BlockManager powerBlock = NormalBlocks[BlockIndex];
                                if (isNotFreePower)
                                {
                                    // Stock drops by one only when isNotFreePower is true, which
                                    // is pass 0 for a chosen copy.
                                    int powerCount = UserProfile.instance.GetPowerCount((int)PowerUpController.Powers.Rainbows);
                                    UserProfile.instance.SetPowerCount((int)PowerUpController.Powers.Rainbows, powerCount - 1, true);
                                }
                                if (data != null)
                                {
                                    // RainbowPower holds two numbers joined by '_'. The part after
                                    // it is read and incremented, and the part before it is
                                    // replaced with the current stock. Example: a stock of 5 and
                                    // "5_0" become a stock of 4 and "4_1" for a chosen copy, while
                                    // a free copy turns "5_1" into "5_2". A string without '_'
                                    // makes Split(...)[1] throw.
                                    int rainbowCount = data.RainbowPower.Split('_')[1].TryParseInt( 0);
                                    rainbowCount = rainbowCount + 1;
                                    data.RainbowPower = UserProfile.instance.GetPowerCount((int)PowerUpController.Powers.Rainbows) + "_" + rainbowCount;
                                    UserProfile.instance.UpdatePowerCount((int)PowerUpController.Powers.Rainbows);
                                }
                                // Score, sound and particle come first. The effect coroutine is
                                // started but not awaited, and the 0.75 s wait afterwards spaces
                                // this copy from the next one.
                                AddOldScore(2500);
                                StartCoroutine(PlayClip(GamePlaySounds.instance.Boost_Power_generate));
                                Transform boostRainbow = ParticleSpawner.ParticlePool.Spawn("bomb_boost");
                                boostRainbow.position = new Vector3(powerBlock._Block.position.x, powerBlock._Block.position.y, -3f);
                                StartCoroutine(AddPowerEffectToCandy(powerBlock, (int)PowerController.AddPower.RainbowPower, false,
                                    false, false, false, candyNo,
                                    Booster.RIGHT, false, false, true, false));
                                yield return new WaitForSeconds(0.75f);
                            }
                            else if (p.power_id == 80)
                            {
                                // Rocket
                                if (isNotFreePower)
                                {
                                    int powerCount = UserProfile.instance.GetPowerCount((int)PowerUpController.Powers.Bomb);
                                    UserProfile.instance.SetPowerCount((int)PowerUpController.Powers.Bomb, powerCount - 1, true);
                                }
                                yield return new WaitForSeconds(0.2f);
                                // The chosen block gets the Rocket effect after a 0.2 s pause. The
                                // code below then turns exactly one neighbour, if any exists, into
                                // a RandomMatch power.
                                StartCoroutine(AddPowerEffectToCandy(NormalBlocks[BlockIndex], (int)PowerController.AddPower.Rocket, false,
                                false, true, false, candyNo,
                                Booster.RIGHT, false, false, true, false));
                                // isPowerGenerated records whether the first search found a
                                // neighbour. That search checks right, left, down and up, in that
                                // order, for a candy tagged "0", and only the first hit gets the
                                // power.
                                bool isPowerGenerated = false;
                                // Find Possible powerBlock
                                if (NormalBlocks[BlockIndex]._RightAdjacentBlock != null && (NormalBlocks[BlockIndex]._RightAdjacentBlock._Candy != null)
                                    && NormalBlocks[BlockIndex]._RightAdjacentBlock._Candy.tag == "0")
                                {
                                    int PowerCandyNo = int.Parse((NormalBlocks[BlockIndex]._RightAdjacentBlock._Candy).name.Substring(6, 1));
                                    yield return new WaitForSeconds(0.2f);
                                    isPowerGenerated = true;
                                    StartCoroutine(AddPowerEffectToCandy(NormalBlocks[BlockIndex]._RightAdjacentBlock, (int)PowerController.AddPower.RandomMatch, false,
                                         false, false, false, PowerCandyNo,
                                         Booster.RIGHT, false, false, true, false));
                                }
                                else if (NormalBlocks[BlockIndex]._LeftAdjacentBlock != null && (NormalBlocks[BlockIndex]._LeftAdjacentBlock._Candy != null)
                                    && NormalBlocks[BlockIndex]._LeftAdjacentBlock._Candy.tag == "0")
                                {
                                    int PowerCandyNo = int.Parse((NormalBlocks[BlockIndex]._LeftAdjacentBlock._Candy).name.Substring(6, 1));
                                    yield return new WaitForSeconds(0.2f);
                                    isPowerGenerated = true;
                                    StartCoroutine(AddPowerEffectToCandy(NormalBlocks[BlockIndex]._LeftAdjacentBlock, (int)PowerController.AddPower.RandomMatch, false,
                                         false, false, false, PowerCandyNo,
                                         Booster.RIGHT, false, false, true, false));
                                }
                                else if (NormalBlocks[BlockIndex]._DownAdjacentBlock != null && (NormalBlocks[BlockIndex]._DownAdjacentBlock._Candy != null)
                                    && NormalBlocks[BlockIndex]._DownAdjacentBlock._Candy.tag == "0")
                                {
                                    int PowerCandyNo = int.Parse((NormalBlocks[BlockIndex]._DownAdjacentBlock._Candy).name.Substring(6, 1));
                                    yield return new WaitForSeconds(0.2f);
                                    isPowerGenerated = true;
                                    StartCoroutine(AddPowerEffectToCandy(NormalBlocks[BlockIndex]._DownAdjacentBlock, (int)PowerController.AddPower.RandomMatch, false,
                                         false, false, false, PowerCandyNo,
                                         Booster.RIGHT, false, false, true, false));
                                }
                                else if (NormalBlocks[BlockIndex]._UpAdjacentBlock != null && (NormalBlocks[BlockIndex]._UpAdjacentBlock._Candy != null)
                                    && NormalBlocks[BlockIndex]._UpAdjacentBlock._Candy.tag == "0")
                                {
                                    int PowerCandyNo = int.Parse((NormalBlocks[BlockIndex]._UpAdjacentBlock._Candy).name.Substring(6, 1));
                                    yield return new WaitForSeconds(0.2f);
                                    isPowerGenerated = true;
                                    StartCoroutine(AddPowerEffectToCandy(NormalBlocks[BlockIndex]._UpAdjacentBlock, (int)PowerController.AddPower.RandomMatch, false,
                                         false, false, false, PowerCandyNo,
                                         Booster.RIGHT, false, false, true, false));
                                }
                                // Fallback when no neighbour's candy had tag "0": the first
                                // neighbour, in the same order, that holds any candy gets the
                                // power. The 2500 score is added only on this path, and it is
                                // added even when no neighbour holds a candy.
                                if (!isPowerGenerated)
                                {
                                    // Find Other Possible powerBlock
                                    if (NormalBlocks[BlockIndex]._RightAdjacentBlock != null && (NormalBlocks[BlockIndex]._RightAdjacentBlock._Candy != null))
                                    {
                                        int PowerCandyNo = int.Parse((NormalBlocks[BlockIndex]._RightAdjacentBlock._Candy).name.Substring(6, 1));
                                        yield return new WaitForSeconds(0.2f);
                                        isPowerGenerated = true;
                                        StartCoroutine(AddPowerEffectToCandy(NormalBlocks[BlockIndex]._RightAdjacentBlock, (int)PowerController.AddPower.RandomMatch, false,
                                             false, false, false, PowerCandyNo,
                                             Booster.RIGHT, false, false, true, false));
                                    }
                                    else if (NormalBlocks[BlockIndex]._LeftAdjacentBlock != null && (NormalBlocks[BlockIndex]._LeftAdjacentBlock._Candy != null))
                                    {
                                        int PowerCandyNo = int.Parse((NormalBlocks[BlockIndex]._LeftAdjacentBlock._Candy).name.Substring(6, 1));
                                        yield return new WaitForSeconds(0.2f);
                                        isPowerGenerated = true;
                                        StartCoroutine(AddPowerEffectToCandy(NormalBlocks[BlockIndex]._LeftAdjacentBlock, (int)PowerController.AddPower.RandomMatch, false,
                                             false, false, false, PowerCandyNo,
                                             Booster.RIGHT, false, false, true, false));
                                    }
                                    else if (NormalBlocks[BlockIndex]._DownAdjacentBlock != null && (NormalBlocks[BlockIndex]._DownAdjacentBlock._Candy != null))
                                    {
                                        int PowerCandyNo = int.Parse((NormalBlocks[BlockIndex]._DownAdjacentBlock._Candy).name.Substring(6, 1));
                                        yield return new WaitForSeconds(0.2f);
                                        isPowerGenerated = true;
                                        StartCoroutine(AddPowerEffectToCandy(NormalBlocks[BlockIndex]._DownAdjacentBlock, (int)PowerController.AddPower.RandomMatch, false,
                                             false, false, false, PowerCandyNo,
                                             Booster.RIGHT, false, false, true, false));
                                    }
                                    else if (NormalBlocks[BlockIndex]._UpAdjacentBlock != null && (NormalBlocks[BlockIndex]._UpAdjacentBlock._Candy != null))
                                    {
                                        int PowerCandyNo = int.Parse((NormalBlocks[BlockIndex]._UpAdjacentBlock._Candy).name.Substring(6, 1));
                                        yield return new WaitForSeconds(0.2f);
                                        isPowerGenerated = true;
                                        StartCoroutine(AddPowerEffectToCandy(NormalBlocks[BlockIndex]._UpAdjacentBlock, (int)PowerController.AddPower.RandomMatch, false,
                                             false, false, false, PowerCandyNo,
                                             Booster.RIGHT, false, false, true, false));
                                    }
                                    AddOldScore(2500);
                                }
                            }
                            else if (p.power_id == 8)
                            {
                                // bomb
                                BlockManager powerBlock = NormalBlocks[BlockIndex];
                                if (isNotFreePower)
                                {
                                    int powerCount = UserProfile.instance.GetPowerCount((int)PowerUpController.Powers.Bomb);
                                    UserProfile.instance.SetPowerCount((int)PowerUpController.Powers.Bomb, powerCount - 1, true);
                                }
                                if (data != null)
                                {
                                    int bombCount = data.BombPower.Split('_')[1].TryParseInt(0);
                                    bombCount = bombCount + 1;
                                    data.BombPower = UserProfile.instance.GetPowerCount((int)PowerUpController.Powers.Bomb) + "_" + bombCount;
                                    UserProfile.instance.UpdatePowerCount((int)PowerUpController.Powers.Bomb);
                                }
                                AddOldScore(1500);
                                StartCoroutine(PlayClip(GamePlaySounds.instance.Boost_Power_generate));
                                Transform boostBomb = ParticleSpawner.ParticlePool.Spawn("bomb_boost");
                                boostBomb.position = new Vector3(powerBlock._Block.position.x, powerBlock._Block.position.y, -3f);
                                // BombPower effect on the chosen block with the candy number read
                                // above, followed by a 0.75 s pause before the next copy.
                                StartCoroutine(AddPowerEffectToCandy(powerBlock, (int)PowerController.AddPower.BombPower, false,
                                false, false, false, candyNo,
                                Booster.RIGHT, false, false, true, false));
                                yield return new WaitForSeconds(0.75f);
                            }
                            else if (p.power_id == 10)
                            {
                                // propeller
                                if (isNotFreePower)
                                {
                                    int powerCount = UserProfile.instance.GetPowerCount((int)PowerUpController.Powers.Feather);
                                    UserProfile.instance.SetPowerCount((int)PowerUpController.Powers.Feather, powerCount - 1, true);
                                }
                                yield return new WaitForSeconds(0.2f);
                                // This branch starts a BombPower effect with Booster.LEFT on the
                                // chosen block. It then runs the same two-stage neighbour search
                                // as id 80 and adds 3500 score only when the first stage finds
                                // nothing.
                                StartCoroutine(AddPowerEffectToCandy(NormalBlocks[BlockIndex], (int)PowerController.AddPower.BombPower, false,
                                    false, true, false, candyNo,
                                    Booster.LEFT, false, false, true, false));
                                bool isPowerGenerated = false;
                                // Find Possible powerBlock
                                if (NormalBlocks[BlockIndex]._RightAdjacentBlock != null && (NormalBlocks[BlockIndex]._RightAdjacentBlock._Candy != null)
                                    && NormalBlocks[BlockIndex]._RightAdjacentBlock._Candy.tag == "0")
                                {
                                    int PowerCandyNo = int.Parse((NormalBlocks[BlockIndex]._RightAdjacentBlock._Candy).name.Substring(6, 1));
                                    yield return new WaitForSeconds(0.2f);
                                    isPowerGenerated = true;
                                    StartCoroutine(AddPowerEffectToCandy(NormalBlocks[BlockIndex]._RightAdjacentBlock, (int)PowerController.AddPower.RandomMatch, false,
                                        false, false, false, PowerCandyNo,
                                        Booster.RIGHT, false, false, true, false));
                                }
                                else if (NormalBlocks[BlockIndex]._LeftAdjacentBlock != null && (NormalBlocks[BlockIndex]._LeftAdjacentBlock._Candy != null)
                                    && NormalBlocks[BlockIndex]._LeftAdjacentBlock._Candy.tag == "0")
                                {
                                    int PowerCandyNo = int.Parse((NormalBlocks[BlockIndex]._LeftAdjacentBlock._Candy).name.Substring(6, 1));
                                    yield return new WaitForSeconds(0.2f);
                                    isPowerGenerated = true;
                                    StartCoroutine(AddPowerEffectToCandy(NormalBlocks[BlockIndex]._LeftAdjacentBlock, (int)PowerController.AddPower.RandomMatch, false,
                                         false, false, false, PowerCandyNo,
                                         Booster.RIGHT, false, false, true, false));
                                }
                                else if (NormalBlocks[BlockIndex]._DownAdjacentBlock != null && (NormalBlocks[BlockIndex]._DownAdjacentBlock._Candy != null)
                                    && NormalBlocks[BlockIndex]._DownAdjacentBlock._Candy.tag == "0")
                                {
                                    int PowerCandyNo = int.Parse((NormalBlocks[BlockIndex]._DownAdjacentBlock._Candy).name.Substring(6, 1));
                                    yield return new WaitForSeconds(0.2f);
                                    isPowerGenerated = true;
                                    StartCoroutine(AddPowerEffectToCandy(NormalBlocks[BlockIndex]._DownAdjacentBlock, (int)PowerController.AddPower.RandomMatch, false,
                                         false, false, false, PowerCandyNo,
                                         Booster.RIGHT, false, false, true, false));
                                }
                                else if (NormalBlocks[BlockIndex]._UpAdjacentBlock != null && (NormalBlocks[BlockIndex]._UpAdjacentBlock._Candy != null)
                                    && NormalBlocks[BlockIndex]._UpAdjacentBlock._Candy.tag == "0")
                                {
                                    int PowerCandyNo = int.Parse((NormalBlocks[BlockIndex]._UpAdjacentBlock._Candy).name.Substring(6, 1));
                                    yield return new WaitForSeconds(0.2f);
                                    isPowerGenerated = true;
                                    StartCoroutine(AddPowerEffectToCandy(NormalBlocks[BlockIndex]._UpAdjacentBlock, (int)PowerController.AddPower.RandomMatch, false,
                                         false, false, false, PowerCandyNo,
                                         Booster.RIGHT, false, false, true, false));
                                }
                                // Same fallback order as above: right, left, down, up, taking the
                                // first neighbour that holds any candy.
                                if (!isPowerGenerated)
                                {
                                    // Find Other Possible powerBlock
                                    if (NormalBlocks[BlockIndex]._RightAdjacentBlock != null && (NormalBlocks[BlockIndex]._RightAdjacentBlock._Candy != null))
                                    {
                                        int PowerCandyNo = int.Parse((NormalBlocks[BlockIndex]._RightAdjacentBlock._Candy).name.Substring(6, 1));
                                        yield return new WaitForSeconds(0.2f);
                                        isPowerGenerated = true;
                                        StartCoroutine(AddPowerEffectToCandy(NormalBlocks[BlockIndex]._RightAdjacentBlock, (int)PowerController.AddPower.RandomMatch, false,
                                            false, false, false, PowerCandyNo,
                                            Booster.RIGHT, false, false, true, false));
                                    }
                                    else if (NormalBlocks[BlockIndex]._LeftAdjacentBlock != null && (NormalBlocks[BlockIndex]._LeftAdjacentBlock._Candy != null))
                                    {
                                        int PowerCandyNo = int.Parse((NormalBlocks[BlockIndex]._LeftAdjacentBlock._Candy).name.Substring(6, 1));
                                        yield return new WaitForSeconds(0.2f);
                                        isPowerGenerated = true;
                                        StartCoroutine(AddPowerEffectToCandy(NormalBlocks[BlockIndex]._LeftAdjacentBlock, (int)PowerController.AddPower.RandomMatch, false,
                                             false, false, false, PowerCandyNo,
                                             Booster.RIGHT, false, false, true, false));
                                    }
                                    else if (NormalBlocks[BlockIndex]._DownAdjacentBlock != null && (NormalBlocks[BlockIndex]._DownAdjacentBlock._Candy != null))
                                    {
                                        int PowerCandyNo = int.Parse((NormalBlocks[BlockIndex]._DownAdjacentBlock._Candy).name.Substring(6, 1));
                                        yield return new WaitForSeconds(0.2f);
                                        isPowerGenerated = true;
                                        StartCoroutine(AddPowerEffectToCandy(NormalBlocks[BlockIndex]._DownAdjacentBlock, (int)PowerController.AddPower.RandomMatch, false,
                                             false, false, false, PowerCandyNo,
                                             Booster.RIGHT, false, false, true, false));
                                    }
                                    else if (NormalBlocks[BlockIndex]._UpAdjacentBlock != null && (NormalBlocks[BlockIndex]._UpAdjacentBlock._Candy != null))
                                    {
                                        int PowerCandyNo = int.Parse((NormalBlocks[BlockIndex]._UpAdjacentBlock._Candy).name.Substring(6, 1));
                                        yield return new WaitForSeconds(0.2f);
                                        isPowerGenerated = true;
                                        StartCoroutine(AddPowerEffectToCandy(NormalBlocks[BlockIndex]._UpAdjacentBlock, (int)PowerController.AddPower.RandomMatch, false,
                                             false, false, false, PowerCandyNo,
                                             Booster.RIGHT, false, false, true, false));
                                    }
                                    AddOldScore(3500);
                                }
                            }
                            else if (p.power_id == 11)
                            {
                                // The BookmarkUsed stock is charged only for a chosen copy.
                                if (isNotFreePower)
                                {
                                    int totalBossObj = UserProfile.instance.GetPowerCount((int)PowerUpController.Powers.BookmarkUsed);
                                    UserProfile.instance.SetPowerCount((int)PowerUpController.Powers.BookmarkUsed, totalBossObj - 1, true);
                                }
                                // totalBoss is a field of this class; when it is positive the copy
                                // waits an extra 1.5 s before the 0.3 s wait.
                                if (totalBoss > 0)
                                {
                                    yield return new WaitForSeconds(1.5f);
                                }
                                yield return new WaitForSeconds(0.3f);
                                AddOldScore(3000);
                                // onFireClick is started by name, so a coroutine with that name
                                // taking one argument must exist on this component. Yielding on it
                                // waits for it to finish before the next copy is handled.
                                yield return StartCoroutine("onFireClick", true);
                            }
                            // moves +3 power used
                            else if (p.power_id == 6)
                            {
                                if (isNotFreePower)
                                {
                                    int powerCount = UserProfile.instance.GetPowerCount((int)PowerUpController.Powers.PlusMoveBooster);
                                    UserProfile.instance.SetPowerCount((int)PowerUpController.Powers.PlusMoveBooster, powerCount - 1, true);
                                }
                                if (data != null)
                                {
                                    // Same "stock_uses" update as the rainbow branch, applied to
                                    // the PlusMoveBooster counter.
                                    int moveplusCount = data.MovesPlusPower.Split('_')[1].TryParseInt(0);
                                    moveplusCount = moveplusCount + 1;
                                    data.MovesPlusPower = UserProfile.instance.GetPowerCount((int)PowerUpController.Powers.PlusMoveBooster) + "_" + moveplusCount;
                                    UserProfile.instance.UpdatePowerCount((int)PowerUpController.Powers.PlusMoveBooster);
                                }
                                // Waits for MoveIncrease(3) to finish before the next copy is
                                // handled.
                                yield return StartCoroutine(MoveIncrease(3));
                            }
                            // Advances to the next shuffled block for every placed copy, whatever
                            // its id.
                            BlockIndex++;
                            if (data != null)
                            {
                                // Level data is written back after each copy rather than once at
                                // the end, together with the current special theme.
                                UserProfile.instance.UpdateLevelData(data, true, UserProfile.instance.GetCurrentRunningSpecialTheme());
                            }
                        }
                    }
                }
            }
        }
        // Badges are set and input is restored after all copies, even when the board had no normal
        // blocks. SaveXML then writes UserProfile's user XML document under its file name.
        StartCoroutine(MatchIndicator.instance.SetBadgeOnCandy());
        InputController.Instance.EnableInput();
        XMLParser.SaveXML(UserProfile.instance.xdoc_userData, UserProfile.instance.userData_XML_Name);
    }

    /// <summary>
    /// The power won by watching a video before the level (UserProfile.watchedVideoRewardID: 6
    /// three more moves, 7 a rainbow, 8 a bomb, 11 a rocket) goes on a random candy. With too few
    /// candies on the board it waits for a later move (shouldCallVideoRewardPowers).
    /// </summary>
    private IEnumerator callWatchVideoRewardAnim()
    {
        // The ID is read once here; the branches below use this local copy after the field is
        // cleared.
        int rewardId = UserProfile.instance.watchedVideoRewardID;
        if (rewardId <= 0)
        {
            // Nothing to place, so any pending retry request is dropped.
            shouldCallVideoRewardPowers = false;
            yield break;
        }
        List<BlockManager> NormalBlocks = GetNormalCandyBlock();
        // Fewer than five normal candies defers the reward. The ID is kept, and the flag asks for
        // a later call.
        if (NormalBlocks.Count < 5)
        {
            shouldCallVideoRewardPowers = true;
            yield break;
        }
        shouldCallVideoRewardPowers = false;
        // The ID is cleared before anything is placed, so a later call reads 0 and only clears the
        // flag.
        UserProfile.instance.watchedVideoRewardID = 0;
        if (rewardId == 6)
        {
            // Reward 6 adds moves through the +3 moves animation with isfromBoostVideo set, and
            // places no candy power.
            yield return StartCoroutine(MoveIncreaseByTrophy(true));
            yield break;
        }
        // 7 gives power type 4 and 8 gives type 3. Any other positive ID gives 1 or 2, because
        // Random.Range with int arguments excludes its upper bound. Types 3 and 4 are the same
        // values the trophy code stores in the tags for ids 8 and 7.
        int powerType = rewardId == 7 ? 4 : rewardId == 8 ? 3 : UnityEngine.Random.Range(1, 3);
        // Random.Range(0, Count) picks any index from 0 to Count - 1. Count is at least 5 here, so
        // the list is never empty.
        BlockManager target = NormalBlocks[UnityEngine.Random.Range(0, NormalBlocks.Count)];
        StartCoroutine(PlayClip(GamePlaySounds.instance.Boost_Power_generate));
        // Passes candy number 0 instead of one read from the candy's name, and waits for the
        // effect to finish before the coroutine ends.
        yield return StartCoroutine(AddPowerEffectToCandy(target, powerType, false, false, false, false, 0, Booster.RIGHT, false, false, true));
    }
}
