/*
 * Moves in-game tutorial steps forward and holds small board helpers: finding grid neighbours,
 * showing a timed "satisfaction" banner, picking a tag-"0" candy from a match, and the
 * juice-machine animation that refills an ingredient glass. CheckForNextHelp reads the
 * per-tutorial step counters kept on GamePlay, moves the first active one forward and calls the
 * matching help component found on this same GameObject. The juice routine runs in order:
 * particles and a thrown drop, a timed wait, fill particles, recycling the old glass, then
 * spawning and placing a new ingredient candy in the same block.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public partial class GamePlay : MonoBehaviour
{
    /// <summary>
    /// Only one branch runs per call, tested top to bottom, so if two counters are both non-zero
    /// the one earlier in this chain moves first. A counter at 1 usually goes to 2 and either
    /// finishes a one-step help or starts step two; longer helps move further on later calls.
    /// Example for the stripe help: 1 becomes 2, the rocket hint stops and step two starts; the
    /// next call makes it 3 and shows the popup; the call after that makes it 4 and finishes the
    /// help.
    /// </summary>
    public void CheckForNextHelp()
    {
        // With help switched off the call does nothing, whatever the counters hold.
        if (Constants.showHelp)
        {
            if (SimpleMatchHelpCount == 1)
            {
                SimpleMatchHelpCount = 2;
                transform.GetComponent<SimpleMatchHelp>().FinishThisHelp();
            }
            else if (StripeHelpCount == 1)
            {
                StripeHelpCount = 2;
                // The rocket hint is stopped before the stripe help switches to its second step.
                transform.GetComponent<StripeHelp>().StopRocketHint();
                transform.GetComponent<StripeHelp>().finish1Start2();
            }
            else if (StripeHelpCount == 2)
            {
                StripeHelpCount = 3;
                transform.GetComponent<StripeHelp>().PopupStripeHelp();
            }
            else if (StripeHelpCount == 3)
            {
                StripeHelpCount = 4;
                transform.GetComponent<StripeHelp>().FinishThisHelp();
            }
            else if (BombHelpCount == 1)
            {
                BombHelpCount = 2;
                transform.GetComponent<BombHelp>().finish1Start2();
            }
            else if (BombHelpCount == 2)
            {
                BombHelpCount = 3;
                transform.GetComponent<BombHelp>().FinishThisHelp();
            }
            else if (RainbowHelpCount == 1)
            {
                RainbowHelpCount = 2;
                transform.GetComponent<RainbowHelp>().finish1Start2();
            }
            else if (RainbowHelpCount == 2)
            {
                RainbowHelpCount = 3;
                transform.GetComponent<RainbowHelp>().FinishThisHelp();
            }
            else if (RainbowBombHelpCount == 1)
            {
                RainbowBombHelpCount = 2;
                transform.GetComponent<RainbowBombHelp>().FinishThisHelp();
            }
            else if (bigWormHelpCount == 1)
            {
                bigWormHelpCount = 2;
                transform.GetComponent<BigWormHelp>().FinishThisHelp();
            }
            else if (FrozenFruitHelpCount == 1)
            {
                FrozenFruitHelpCount = 2;
                transform.GetComponent<FrozenFruitHelp>().FinishThisHelp();
            }
            else if (honeyCombHelpCount == 1)
            {
                honeyCombHelpCount = 2;
                transform.GetComponent<HelpMatchHonyComb>().finish1Start2();
            }
            else if (honeyCombHelpCount == 2)
            {
                honeyCombHelpCount = 3;
                transform.GetComponent<HelpMatchHonyComb>().FinishThisHelp();
            }
            else if (BirdHelpCount == 1)
            {
                BirdHelpCount = 2;
                // The bird help has three steps: finish1Start2, then finish2Start3, then
                // FinishThisHelp, driven by the counter going 1 to 2 to 3 to 4.
                transform.GetComponent<HelpMatcBrid>().finish1Start2();
            }
            else if (BirdHelpCount == 2)
            {
                BirdHelpCount = 3;
                transform.GetComponent<HelpMatcBrid>().finish2Start3();
            }
            else if (BirdHelpCount == 3)
            {
                BirdHelpCount = 4;
                transform.GetComponent<HelpMatcBrid>().FinishThisHelp();
            }
            else if (BubbleJellyHelpCount == 1)
            {
                BubbleJellyHelpCount = 2;
                transform.GetComponent<BubbleJellyHelp>().FinishThisHelp();
            }
            else if (SmallWormHelpCount == 1)
            {
                SmallWormHelpCount = 2;
                transform.GetComponent<SmallWormHelp>().FinishThisHelp();
            }
            else if (IngredientHelpCount == 1)
            {
                IngredientHelpCount = 2;
                transform.GetComponent<IngredientHelp>().finish1Start2();
            }
            else if (IngredientHelpCount == 2)
            {
                // The counter is not changed in this branch, so another call while it is still 2
                // reaches this branch again; the same holds for the single-step branches that
                // follow and that don't assign their counter.
                transform.GetComponent<IngredientHelp>().FinishThisHelp();
            }
            else if (LicoriseTinHelpCount == 1)
            {
                transform.GetComponent<LicoriseTinHelp>().FinishThisHelp();
            }
            else if (CoconutHelpCount == 1)
            {
                transform.GetComponent<CoconutHelp>().FinishThisHelp();
            }
            else if (popsticleHelpCount == 1)
            {
                popsticleHelpCount = 2;
                transform.GetComponent<PopsticleHelp>().finish1Start2();
            }
            else if (popsticleHelpCount == 2)
            {
                transform.GetComponent<PopsticleHelp>().FinishThisHelp();
            }
            else if (FruitBasketHelpCount == 1)
            {
                // FruitBasketHelpCount selects the GumBallHelp component here.
                transform.GetComponent<GumBallHelp>().FinishThisHelp();
            }
            else if (WobbleToyHelpCount == 1)
            {
                transform.GetComponent<WobbleToyHelp>().FinishThisHelp();
            }
            else if (SpreadJellyHelpCount == 1)
            {
                transform.GetComponent<SpreadJellyHelp>().FinishThisHelp();
            }
            else if (PizzaHelpCount == 1)
            {
                transform.GetComponent<PizzaHelp>().FinishThisHelp();
            }
            else if (ColoredTinHelpCount == 1)
            {
                transform.GetComponent<ColoredTinHelp>().FinishThisHelp();
            }
            else if (PowerBreakHelpCount == 1)
            {
                transform.GetComponent<PowerBreakHelp>().FinishThisHelp();
            }
            else if (WireCandyHelpCount == 1)
            {
                transform.GetComponent<WireCandyHelp>().FinishThisHelp();
            }
            else if (PositiveObjectHelpCount == 1)
            {
                transform.GetComponent<PositiveObjectHelp>().FinishThisHelp();
            }
            else if (SixLayerHelpCount == 1)
            {
                SixLayerHelpCount = 2;
                transform.GetComponent<SixLayerHelp>().finish1Start2();
            }
            else if (SixLayerHelpCount == 2)
            {
                SixLayerHelpCount = 3;
                transform.GetComponent<SixLayerHelp>().FinishThisHelp();
            }
            else if (TeleporterHelpCount == 1)
            {
                TeleporterHelpCount = 2;
                transform.GetComponent<TeleporterHelp>().FinishThisHelp();
            }
            else if (MovableWormHelpCount == 1)
            {
                MovableWormHelpCount = 2;
                transform.GetComponent<MovableWormHelp>().FinishThisHelp();
            }
            else if (CakeHelpCount == 1)
            {
                CakeHelpCount = 2;
                // The cake help has the same three-step shape as the bird help, ending when the
                // counter reaches 4.
                transform.GetComponent<CakeHelp>().finish1Start2();
            }
            else if (CakeHelpCount == 2)
            {
                CakeHelpCount = 3;
                transform.GetComponent<CakeHelp>().finish2Start3();
            }
            else if (CakeHelpCount == 3)
            {
                CakeHelpCount = 4;
                transform.GetComponent<CakeHelp>().FinishThisHelp();
            }
            else if (LicorizeMachineHelpCount == 1)
            {
                LicorizeMachineHelpCount = 2;
                // The licorice machine help calls FinishFirstStep here, and this chain has no
                // branch for its counter at 2.
                transform.GetComponent<LicorizeMachineHelp>().FinishFirstStep();
            }
            else if (MoldHelpCount == 1)
            {
                MoldHelpCount = 2;
                transform.GetComponent<MoldHelp>().FinishThisHelp();
            }
            else if (ColorChangerHelpCount == 1)
            {
                ColorChangerHelpCount = 2;
                transform.GetComponent<ColorChangerHelp>().finish1Start2();
            }
            else if (ColorChangerHelpCount == 2)
            {
                ColorChangerHelpCount = 3;
                transform.GetComponent<ColorChangerHelp>().FinishThisHelp();
            }
            else if (CageOpenCloseHelpCount == 1)
            {
                CageOpenCloseHelpCount = 2;
                transform.GetComponent<CageOpenCloseHelp>().finish1Start2();
            }
            else if (CageOpenCloseHelpCount == 2)
            {
                CageOpenCloseHelpCount = 3;
                transform.GetComponent<CageOpenCloseHelp>().FinishThisHelp();
            }
            else if (TinGeneratorHelpCount == 1)
            {
                TinGeneratorHelpCount = 2;
                transform.GetComponent<TinGeneratorHelp>().finish1Start2();
            }
            else if (TinGeneratorHelpCount == 2)
            {
                TinGeneratorHelpCount = 3;
                transform.GetComponent<TinGeneratorHelp>().FinishThisHelp();
            }
            else if (WormEggHelpCount == 1)
            {
                WormEggHelpCount = 2;
                transform.GetComponent<WormEggHelp>().FinishThisHelp();
            }
            else if (HoneyBeeHelpCount == 1)
            {
                HoneyBeeHelpCount = 2;
                // The honey bee help only has a step from 1 to 2 in this chain; no branch handles
                // its counter at 2.
                transform.GetComponent<HoneyBeeHelp>().finish1Start2();
            }
            else if (OpenCloseHelpCount == 1)
            {
                OpenCloseHelpCount = 2;
                transform.GetComponent<OpenCloseHelp>().FinishThisHelp();
            }
            else if (SurpriseBombHelpCount == 1)
            {
                SurpriseBombHelpCount = 2;
                transform.GetComponent<HelpSurpriseBomb>().FinishThisHelp();
            }
            else if (JuicerMachineHelpCount == 1)
            {
                JuicerMachineHelpCount = 2;
                transform.GetComponent<JuicerMachineHelp>().finish1Start2();
            }
            else if (JuicerMachineHelpCount == 2)
            {
                JuicerMachineHelpCount = 3;
                transform.GetComponent<JuicerMachineHelp>().FinishThisHelp();
            }
            else if (FruitTartHelpCount == 1)
            {
                FruitTartHelpCount = 2;
                transform.GetComponent<FruitTartHelp>().finish1Start2();
            }
            else if (FruitTartHelpCount == 2)
            {
                FruitTartHelpCount = 3;
                transform.GetComponent<FruitTartHelp>().FinishThisHelp();
            }
        }
    }

    /// <summary>
    /// Collects the in-grid orthogonal neighbours in the order right, left, next row, previous row.
    /// Cells off the grid are skipped, so a corner block yields 2 entries, an edge block 3 and an
    /// inner block 4.
    /// </summary>
    private List<BlockManager> GetAdjacentBlocks(BlockManager block)
    {
        List<BlockManager> tmpBlockList = new List<BlockManager>();
        GetBlockAtIndex(block._RowID, block._ColumnID + 1, ref tmpBlockList);
        GetBlockAtIndex(block._RowID, block._ColumnID - 1, ref tmpBlockList);
        GetBlockAtIndex(block._RowID + 1, block._ColumnID, ref tmpBlockList);
        GetBlockAtIndex(block._RowID - 1, block._ColumnID, ref tmpBlockList);
        return tmpBlockList;
    }

    /// <summary>
    /// Appends _BlockList[rowID][colID] only when both indices lie within TotalRowCount and
    /// TotalColumnCount; out-of-range positions add nothing.
    /// </summary>
    private void GetBlockAtIndex(int rowID, int colID, ref List<BlockManager> allConnectedBlocks)
    {
        if (rowID >= 0 && rowID < TotalRowCount && colID >= 0 && colID < TotalColumnCount)
        {
            allConnectedBlocks.Add(_BlockList[rowID][colID]);
        }
    }

    /// <summary>
    /// Shows a banner sprite for 2 seconds over the board, then destroys it. Ids 1 to 6 each pick a
    /// sprite from Textures/SatisfactionText; any other id keeps whatever sprite the prefab already
    /// has.
    /// </summary>
    IEnumerator SpawnSatisfactionText(int id)
    {
        // The prefab must have a child named "satisfaction_text" with a SpriteRenderer for the
        // sprite swaps below.
        GameObject ShowText = ((GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/satisfaction_text_new")));

        if (id == 1)
        {
            ShowText.transform.Find("satisfaction_text").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Textures/SatisfactionText/fresh");
        }
        else if (id == 2)
        {
            ShowText.transform.Find("satisfaction_text").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Textures/SatisfactionText/juicy");
        }
        else if (id == 3)
        {
            ShowText.transform.Find("satisfaction_text").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Textures/SatisfactionText/great");
        }
        else if (id == 4)
        {
            ShowText.transform.Find("satisfaction_text").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Textures/SatisfactionText/energetic");
        }
        else if (id == 5)
        {
            ShowText.transform.Find("satisfaction_text").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Textures/SatisfactionText/Fruitylicious");
        }
        else if (id == 6)
        {
            ShowText.transform.Find("satisfaction_text").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Textures/SatisfactionText/refreshing");
        }


        if (ShowText != null)
        {
            // The banner is parented to GamePlay's parent, not to GamePlay itself, and placed at
            // the board's x and y with a fixed depth of -2.5.
            ShowText.transform.SetParent(transform.parent);
            Transform board = transform.Find("Board");
            ShowText.transform.position = new Vector3(board.position.x, board.position.y, -2.5f);
            ShowText.SetActive(true);
            // The appear sound starts in its own coroutine, so the 2-second display wait is not
            // held up by it.
            StartCoroutine(PlayClip(GamePlaySounds.instance.Satisfaction_Text_Appear, 0));
            yield return new WaitForSeconds(2);
            Destroy(ShowText);
        }
        // The counter is reset only after the banner has been shown and destroyed, that is, 2
        // seconds after the call.
        movecntforSText = 0;
        yield return null;
    }

    /// <summary>
    /// Returns blk when its own candy is tagged "0", otherwise the first block in MatchBlockList
    /// whose candy has that tag, otherwise null. blk's candy is null-checked, but list entries are
    /// read directly, so each block in the list is expected to hold a candy.
    /// </summary>
    BlockManager CheckCandyForPowerBlock(BlockManager blk, List<BlockManager> MatchBlockList)
    {
        if (blk._Candy != null && blk._Candy.tag == "0")
        {
            return blk;
        }
        foreach (BlockManager b in MatchBlockList)
        {
            if (b._Candy.tag == "0")
            {
                return b;
            }
        }
        return null;
    }


    /// <summary>
    /// The drop's particle renderer is turned off at once, but the object is only destroyed 0.5
    /// seconds later.
    /// </summary>
    IEnumerator destroyJuiceSplaceTrail(GameObject drop)
    {
        drop.GetComponent<ParticleSystemRenderer>().enabled = false;
        yield return new WaitForSeconds(.5f);
        Destroy(drop);
    }

    /// <summary>
    /// The ingredient child's tag is parsed as an int and remapped: 3 becomes 6, 4 becomes 11, 5
    /// becomes 10, and any other value stays as it is. The result picks the "glass_fill_" particle
    /// and is passed to GenerateIng. Example: tag "4" gives ingNo 11, so "glass_fill_11" plays and
    /// the new candy is generated with 11. A non-numeric tag makes int.Parse throw.
    /// </summary>
    IEnumerator fillGlassesByJuiceMachine(BlockManager finalGlass, Transform juiceMachine, BlockManager b)
    {
        int ingNo = int.Parse(finalGlass._Candy.transform.Find("ingredient").tag);
        if (ingNo == 3)
            ingNo = 6;
        else if (ingNo == 4)
            ingNo = 11;
        else if (ingNo == 5)
            ingNo = 10;

        GameObject _IngGlass = finalGlass._Candy;
        // The glass is taken out of ingEmptyList and the block's candy is cleared before any
        // waits, so the block is empty while the animation runs.
        ingEmptyList.Remove(_IngGlass);
        finalGlass._Candy = null;

        Transform mixerSplash = ParticleSpawner.ParticlePool.Spawn("mixer_splash");
        // The splash appears 0.35 above the machine at z -5, and the machine's Animator gets the
        // "jump" trigger at the same moment.
        mixerSplash.position = new Vector3(juiceMachine.transform.position.x, juiceMachine.transform.position.y + .35f, -5f);
        juiceMachine.GetComponent<Animator>().SetTrigger("jump");

        GameObject drop = ((GameObject)Instantiate(Resources.Load("GamePlay/mixer_jar_throw")));
        drop.transform.SetParent(transform);
        // The drop starts 0.2 above block b and 5 units nearer on z. It then slerps to the glass
        // block's x and y while keeping its own z.
        drop.transform.position = new Vector3(b._Block.position.x, b._Block.position.y + .2f, b._Block.position.z - 5f);
        drop.AddComponent<SlerpTestPinkWormCommon>().startAnimation(drop.transform.position, new Vector3(finalGlass._Block.position.x, finalGlass._Block.position.y, drop.transform.position.z));
        // The 1.05-second wait lets the drop reach the glass before the fill particles are spawned
        // there.
        yield return new WaitForSeconds(1.05f);

        Transform glassSplash = ParticleSpawner.ParticlePool.Spawn("glass_fill_" + ingNo);
        glassSplash.position = new Vector3(finalGlass._Block.position.x, finalGlass._Block.position.y, finalGlass._Block.position.z - 5f);

        // Drop cleanup runs on its own, but recycling the old glass is awaited before the
        // replacement candy is requested.
        StartCoroutine(destroyJuiceSplaceTrail(drop));
        yield return StartCoroutine(RecycleThisCandy(_IngGlass, false));

        // At this point finalGlass._Candy is still null from the earlier clear, so that null is
        // what the spawner receives.
        finalGlass._Candy = CandyGenerator.instance.GetNewCandyFromCandySpawner(finalGlass._Candy);
        GenerateIng(finalGlass._Candy, ingNo, true);
        // The new candy takes the block's local x and y, and its z comes from
        // getCandyLocalPosByRow for the glass's row.
        finalGlass._Candy.transform.localPosition = new Vector3(finalGlass._Block.localPosition.x, finalGlass._Block.localPosition.y, getCandyLocalPosByRow(finalGlass._RowID));
    }
}
