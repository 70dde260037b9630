/*
 * Turns a board piece into a power piece and handles the pieces a match removes.
 * AddPowerEffectToCandy can first count the piece toward the orders and hit its cell, then clear
 * any counter child. Then, by PowerType, it rewrites the piece's sprite, name suffix and tag,
 * hides its renderer and parents a pooled effect that DOTween scales in. addToMatchedBlock
 * collects cells into the shared matchedBlock list, and UpdateMatchBlocks later walks that list to
 * destroy or recycle each piece, record the touched columns and wait for ProcessCnt to reach zero.
 * UpdateCandyCounter adjusts the matching order and spends a plain piece on the counted targets in
 * colorBlastContainer and shapedHCList, flying a pooled copy to each. The flags powerGenerated,
 * jarDestroyed and pingForMatchSound, the bombContainer list and the HoneyCombDelay stagger are
 * shared across calls.
 */
using DG.Tweening;
using LannoLin;
using LannoLin.Controllers;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public partial class GamePlay : MonoBehaviour
{
    /// <summary>
    /// Coroutine that makes the piece on Block a power of kind PowerType. Cases 1, 2, 3, 4 and 11
    /// each write their own name suffix, tag and visual; any other PowerType changes nothing past
    /// the shared steps. It yields only on two paths: 0.2 s when isFromAnim is set, and one frame
    /// for PowerType 3 with instantBlast. Otherwise it finishes within the frame it starts in. With
    /// downgrade, the piece is counted and its cell hit before the power is applied.
    /// generatedByMove adds score and a spawn particle, and isFromSugercrush and isFromTrophy add
    /// their own particle or sound.
    /// </summary>
    public IEnumerator AddPowerEffectToCandy(BlockManager Block, int PowerType, bool downgrade, bool generatedByMove = true,bool onFireEffect=true, bool instantBlast = false, int candyNo = 0, string wrapperShape = "R", bool isFromSugercrush = false, bool isFromAnim = false, bool isFromLevelStart = false, bool isFromTrophy = false)
    {
        // Runs before the null check below; UpdateCandyCounter does its own null checks, and it
        // changes order counts only for tag "0" pieces.
        if (downgrade)
        {
            UpdateCandyCounter(Block, true);
        }
        if (Block != null && Block._Candy != null)
        {
            // candyNo 0 keeps the current colour; any other value goes to changeCandyColor before
            // the power is applied.
            if (candyNo != 0)
            {
                changeCandyColor(Block._Candy, candyNo);
            }
            // The pooled effect parented below is tweened to local scale one, so the piece's own
            // scale decides the effect's final size.
            Block._Candy.transform.localScale = Vector3.one;
            // Mathf.Clamp returns the tag itself only when it lies in 12..15. So tag 13 clamps to
            // 13, compares equal and is skipped, while tag 4 clamps to 12, differs and is
            // processed. Tag 36 is skipped as well. A tag that is not a whole number makes
            // int.Parse throw.
            if (int.Parse(Block._Candy.tag) != Mathf.Clamp(int.Parse(Block._Candy.tag), 12, 15)&&int.Parse(Block._Candy.tag)!=36)
            {
                GameObject Candy = Block._Candy;
                tk2dSprite CandySprite = Candy.GetComponent<tk2dSprite>();
                // The colour digit is the seventh character of the name: a name starting "Candy_3"
                // gives 3. A name shorter than seven characters throws here.
                int candyNo1 = int.Parse(Candy.name.Substring(6, 1));
                // The cherry child is found by the colour digit. Its handler gets the name as it
                // is now, before any suffix is appended further down.
                Transform childCherry = Candy.transform.Find("Candy_" + candyNo1 + "_Cherry");
                if (childCherry != null)
                {
                    string name = Candy.name;
                    collectAnimCherry(Block, candyNo1, name, childCherry);
                }
                if (downgrade)
                {
                    // Emptied right before the cell is hit by DowngradeBlockEnergy just below.
                    GetEntireLineBlockList.Clear();
                    if (generatedByMove)
                    {
                        // The last argument passed to DowngradeBlockEnergy is generatedByMove,
                        // while the other three stay true; addToMatchedBlock instead ties its last
                        // two to hitKind.
                        DowngradeBlockEnergy(Block, true, true, true);
                        // Tournament badge: only for move-generated powers of type 1, 2, 3, 37 or
                        // 38, while a tournament runs, the game is not complete and
                        // ShowTournamentParticle is set. The badge is placed 7 units lower in z
                        // than the block, and its sound plays only when sound is enabled.
                        if (!gameComplete && TournamentController.Instance.isTournamentStarted)
                        {
                            if (PowerType == 1 || PowerType == 2 || PowerType == 3|| PowerType == 37 || PowerType == 38)
                            {
                                if (ShowTournamentParticle)
                                {
                                    instance.TournamentBlastCounter++;
                                    var badge = ParticleSpawner.ParticlePool.Spawn("tournament_collection");
                                    badge.position = new Vector3(Block._Block.transform.position.x, Block._Block.transform.position.y, Block._Block.transform.position.z-7f);
                                    if (AudioManager.isSoundEnabled)
                                        badge.GetComponent<AudioSource>().Play();
                                }
                            }
                        }
                    }
                    else
                    {
                        DowngradeBlockEnergy(Block, true, true, false);
                    }
                }
                // Pieces with tag 5, 6 or 7 carry a counter as child 0, and it is destroyed here.
                // Only tag 5's counter is also taken out of allBombCounter, so that list keeps no
                // destroyed entry.
                if (Candy.tag == "5")
                {
                    GameObject counter3 = Candy.transform.GetChild(0).transform.gameObject;
                    allBombCounter.Remove(counter3);
                    Destroy(counter3);
                }
                else if (Candy.tag == "6")
                {
                    GameObject counter3 = Candy.transform.GetChild(0).transform.gameObject;
                    Destroy(counter3);
                }
                else if (Candy.tag == "7")
                {
                    GameObject counter3 = Candy.transform.GetChild(0).transform.gameObject;
                    Destroy(counter3);
                }
                if (isFromAnim)
                {
                    yield return new WaitForSeconds(0.2f);
                }
                // Both flags must be set for the power to count in PowersCreated; a move-generated
                // power made with onFireEffect false is not counted.
                if (generatedByMove&& onFireEffect)
                {
                    GamePlayUI.instance.PowersCreated++;
                }
                switch (PowerType)
                {
                    // Cases 1 to 4 share one scoring block: 150 points for both stripes, 350 for
                    // the bomb and 750 for case 4. Each also picks its spawn particle by the
                    // piece's tag before the tag is overwritten.
                    case 1:
                        {
                            if (generatedByMove)
                            {
                                AddOldScore(150);
                                if (Block._Candy.tag == "49")
                                {
                                    SetGamePlayParticleToPosition(Candy, "positive_firefly_power_generate", -1.5f);
                                }
                                else
                                {
                                    SetGamePlayParticleToPosition(Candy, "power_generate", -1.5f);
                                }
                                // powerGenerated is only ever set to true in this method, and a
                                // sugar-crush power never sets it.
                                if (!powerGenerated&&!isFromSugercrush)
                                {
                                    powerGenerated = true;
                                }
                                // jarDestroyed is set on the first move-generated power while it
                                // is false. The sound plays only if that piece has tag "49"; later
                                // powers skip the sound even when their tag is "49".
                                if (!jarDestroyed)
                                {
                                    jarDestroyed = true;
                                    if (Block._Candy.tag == "49")
                                    {
                                        StartCoroutine(PlayClip(GamePlaySounds.instance.jarGeneratePower));
                                    }
                                }
                            }
                            if (isFromTrophy)
                            {
                                StartCoroutine(PlayClip(GamePlaySounds.instance.RocketBombPowerGenerate));
                            }
                            if (isFromSugercrush)
                            {
                                SetGamePlayParticleToPosition(Candy, "sugar crush power_generate", -5f);
                            }
                            // Component.name is the GameObject's name, so the else branch looks up
                            // the piece's full current name. Tag "31" uses only its first seven
                            // characters, such as "Candy_3". This must come before the suffix is
                            // appended, or the lookup would include it.
                            if (Candy.tag == "31")
                            {
                                CandySprite.spriteId = CandySprite.GetSpriteIdByName(Candy.name.Substring(0, 7));
                            }
                            else
                            {
                                CandySprite.spriteId = CandySprite.GetSpriteIdByName(CandySprite.name);
                            }
                            // The suffix is appended after the sprite lookup. The renderer is
                            // hidden because the pooled effect shows the power from now on.
                            Candy.name += ",V-stripe";
                            Candy.GetComponent<Renderer>().enabled = false;
                            Candy.tag = "1";
                            if (Candy.transform.Find("CandyBadge") != null)
                            {
                                Candy.transform.Find("CandyBadge").gameObject.SetActive(false);
                            }
                            // The effect comes from the pool. With instantBlast, both inner sprite
                            // renderers get the vertical rocket texture from Resources; otherwise
                            // they keep what the pooled object already has.
                            GameObject stripe_idle = ParticleSpawner.ParticlePool.Spawn("Rocket-Power").gameObject;
                            if (instantBlast)
                            {
                                stripe_idle.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Textures/rocket-v");
                                stripe_idle.transform.GetChild(0).GetChild(1).GetChild(0).GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Textures/rocket-v");
                            }
                            // The effect sits at the piece's centre with no rotation, starts at
                            // scale zero and grows to one over 0.5 s. OutBack makes it overshoot
                            // slightly before it settles.
                            stripe_idle.transform.SetParent(Candy.transform);
                            stripe_idle.transform.localPosition = new Vector3(0, 0, 0);
                            stripe_idle.transform.GetChild(0).localEulerAngles = Vector3.zero;
                            stripe_idle.transform.localEulerAngles = Vector3.zero;
                            stripe_idle.transform.localScale = Vector3.zero;
                            stripe_idle.SetActive(true);
                            stripe_idle.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
                            // For block types 39 to 41 the effect stays parented but inactive, so
                            // nothing shows while the tag and name still mark the power.
                            if (Block._BlockType >= 39 && Block._BlockType <= 41)
                            {
                                stripe_idle.SetActive(false);
                            }
                        }
                        break;
                    // Same as case 1 with the horizontal texture, suffix and tag. This case spawns
                    // no sugar-crush particle, and the trophy sound plays after the sprite is set.
                    case 2:
                        {
                            if (generatedByMove)
                            {
                                AddOldScore(150);
                                if (Block._Candy.tag == "49")
                                {
                                    SetGamePlayParticleToPosition(Candy, "positive_firefly_power_generate", -1.5f);
                                }
                                else
                                {
                                    SetGamePlayParticleToPosition(Candy, "power_generate", -1.5f);
                                }
                                if (!powerGenerated&& !isFromSugercrush)
                                {
                                    powerGenerated = true;
                                }
                                if (!jarDestroyed)
                                {
                                    jarDestroyed = true;
                                    if (Block._Candy.tag == "49")
                                    {
                                        StartCoroutine(PlayClip(GamePlaySounds.instance.jarGeneratePower));
                                    }
                                }
                            }
                            if (Candy.tag == "31")
                            {
                                CandySprite.spriteId = CandySprite.GetSpriteIdByName(Candy.name.Substring(0, 7));
                            }
                            else
                            {
                                CandySprite.spriteId = CandySprite.GetSpriteIdByName(CandySprite.name);
                            }
                            if (isFromTrophy)
                            {
                                StartCoroutine(PlayClip(GamePlaySounds.instance.RocketBombPowerGenerate));
                            }
                            Candy.name += ",H-stripe";
                            Candy.GetComponent<Renderer>().enabled = false;
                            Candy.tag = "2";
                            if (Candy.transform.Find("CandyBadge") != null)
                            {
                                Candy.transform.Find("CandyBadge").gameObject.SetActive(false);
                            }
                            GameObject Stripe_Side = (GameObject)ParticleSpawner.ParticlePool.Spawn("Rocket-Power").gameObject;
                            if (instantBlast)
                            {
                                Stripe_Side.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Textures/rocket-h");
                                Stripe_Side.transform.GetChild(0).GetChild(1).GetChild(0).GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Textures/rocket-h");
                            }
                            Stripe_Side.transform.SetParent(Candy.transform);
                            Stripe_Side.transform.localPosition = new Vector3(0, 0, 0);
                            Stripe_Side.transform.GetChild(0).localEulerAngles = Vector3.zero;
                            // The same Rocket-Power effect is turned 90 degrees about z so that it
                            // lies horizontally.
                            Stripe_Side.transform.localEulerAngles = new Vector3(0, 0, 90);
                            Stripe_Side.transform.localScale = Vector3.zero;
                            Stripe_Side.SetActive(true);
                            Stripe_Side.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
                            if (Block._BlockType >= 39 && Block._BlockType <= 41)
                            {
                                Stripe_Side.SetActive(false);
                            }                            
                        }
                        break;
                    case 3:
                        {
                            // With instantBlast, the bomb waits one frame before anything else in
                            // this case runs.
                            if (instantBlast){ yield return 0;}
                            if (generatedByMove)
                            {
                                AddOldScore(350);
                                if (Block._Candy.tag == "49")
                                {
                                    SetGamePlayParticleToPosition(Candy, "positive_firefly_power_generate", -1.5f);
                                }
                                else
                                {
                                    SetGamePlayParticleToPosition(Candy, "power_generate", -1.5f);
                                }
                                if (!powerGenerated&& !isFromSugercrush)
                                {
                                    powerGenerated = true;
                                }
                                if (!jarDestroyed)
                                {
                                    jarDestroyed = true;
                                    if (Block._Candy.tag == "49")
                                    {
                                        StartCoroutine(PlayClip(GamePlaySounds.instance.jarGeneratePower));
                                    }
                                }
                            }
                            if (isFromSugercrush)
                            {
                                SetGamePlayParticleToPosition(Candy, "sugar crush power_generate", -5f);
                            }
                            if (isFromTrophy)
                            {
                                StartCoroutine(PlayClip(GamePlaySounds.instance.RocketBombPowerGenerate));
                            }
                            if (Candy.transform.Find("CandyBadge") != null)
                            {
                                Candy.transform.Find("CandyBadge").gameObject.SetActive(false);
                            }
                            if (Candy.tag == "31")
                            {
                                CandySprite.spriteId = CandySprite.GetSpriteIdByName(Candy.name.Substring(0, 7));
                            }
                            else
                            {
                                CandySprite.spriteId = CandySprite.GetSpriteIdByName(CandySprite.name);
                            }
                            Candy.tag = "3";
                            Candy.GetComponent<Renderer>().enabled = false;
                            Candy.name += ",Bomb";
                            // The soda effect is offset by -0.05 on x and y.
                            GameObject soda = ParticleSpawner.ParticlePool.Spawn("soda idle_Blast").gameObject;
                            soda.transform.SetParent(Candy.transform);
                            soda.transform.localPosition = new Vector3(-0.05f, -0.05f, 0);
                            soda.transform.localScale = Vector3.zero;
                            soda.SetActive(true);
                            soda.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
                            // For block types 39 to 41 the soda effect stays active. Only its
                            // nested child is hidden and its animator stopped.
                            if (Block._BlockType >= 39 && Block._BlockType <= 41)
                            {
                                soda.transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
                                soda.transform.GetChild(0).GetComponent<Animator>().enabled = false;
                            }                            
                            // bombContainer holds each bomb once. The idle loop is started by name
                            // whenever the list holds exactly one entry after this step, such as
                            // when the first bomb is added to an empty list.
                            if (!bombContainer.Contains(Candy))
                            {
                                bombContainer.Add(Candy);
                            }
                            if (bombContainer.Count == 1)
                            {
                                StartCoroutine("CallSodaBombAnimation");
                            }                            
                        }
                        break;
                    case 4:
                        {
                            if (generatedByMove)
                            {
                                // Case 4 makes no sugar-crush particle. Its sprite is the first
                                // seven name characters plus "_Fish_Wrapper", so "Candy_2..."
                                // gives "Candy_2_Fish_Wrapper".
                                AddOldScore(750);
                                if (Block._Candy.tag == "49")
                                {
                                    SetGamePlayParticleToPosition(Candy, "positive_firefly_power_generate", -1.5f);
                                }
                                else
                                {
                                    SetGamePlayParticleToPosition(Candy, "power_generate", -1.5f);
                                }
                                if (!powerGenerated&& !isFromSugercrush)
                                {
                                    powerGenerated = true;
                                }
                                if (!jarDestroyed)
                                {
                                    jarDestroyed = true;
                                    if (Block._Candy.tag == "49")
                                    {
                                        StartCoroutine(PlayClip(GamePlaySounds.instance.jarGeneratePower));
                                    }
                                }
                            }
                            if (isFromTrophy)
                            {
                                StartCoroutine(PlayClip(GamePlaySounds.instance.RocketBombPowerGenerate));
                            }
                            if (Candy.transform.Find("CandyBadge") != null)
                            {
                                Candy.transform.Find("CandyBadge").gameObject.SetActive(false);
                            }
                            CandySprite.spriteId = CandySprite.GetSpriteIdByName(CandySprite.name.Substring(0, 7) + "_Fish_Wrapper");
                            Candy.name += ",Chocolate";
                            Candy.GetComponent<Renderer>().enabled = false;
                            Candy.tag = "4";
                            GameObject rainbow_power = ParticleSpawner.ParticlePool.Spawn("rainbow_power").gameObject;
                            // The rainbow effect's first child shows the same wrapper sprite as
                            // the piece.
                            rainbow_power.transform.GetChild(0).GetComponent<tk2dSprite>().SetSprite(CandySprite.name.Substring(0, 7) + "_Fish_Wrapper");
                            rainbow_power.transform.SetParent(Candy.transform);
                            rainbow_power.transform.localPosition = new Vector3(0, -0.05f, 0);
                            rainbow_power.transform.localScale = Vector3.zero;
                            rainbow_power.SetActive(true);
                            rainbow_power.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
                            if (Block._BlockType >= 39 && Block._BlockType <= 41)
                            {
                                rainbow_power.SetActive(false);
                            }
                            
                        }
                        break;
                    case 11:
                        {
                            // The move piece gives no score and no spawn particle, and its
                            // renderer stays on. Its sprite is the current full name plus
                            // "_Fish_Moves".
                            CandySprite.spriteId = CandySprite.GetSpriteIdByName(CandySprite.name + "_Fish_Moves");
                            // The background and the counter text are newly instantiated here
                            // rather than taken from the pool. They are parented to the piece at
                            // the same x and y, and the text sits 0.01 lower in z so it draws in
                            // front of the background.
                            GameObject moveBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/extraMove"));
                            moveBg.transform.SetParent(Candy.transform);
                            moveBg.transform.localPosition = new Vector3(0.25f, -0.25f, -0.01f);
                            GameObject MoveContainer1 = Instantiate(GamePlayUI.instance.PrefabTextContainer);
                            MoveContainer1.name = "counter";
                            MoveContainer1.transform.SetParent(Candy.transform);
                            MoveContainer1.transform.localScale = new Vector3(0.35f, 0.35f, 1);
                            MoveContainer1.transform.localPosition = new Vector3(0.25f, -0.25f, -0.02f);
                            // The text shows extraMove as it stands at this call, such as "+5"
                            // when extraMove is 5. It does not update if extraMove changes later.
                            MoveContainer1.GetComponent<TextMesh>().text = "+" + extraMove;
                            MoveContainer1.GetComponent<TextMesh>().color = new Color(0.09019608f, 0.043137256f, 0.003921569f);
                            Candy.tag = "7";
                        }
                        break;
                    default:        
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Idle loop for bombContainer. Random.Range with ints excludes its upper bound, so each round
    /// waits 10 or 11 seconds. It then adds 0.1 s if the randomly picked bomb is not null and
    /// starts itself again. The loop ends once the list is null or empty, and case 3 starts it
    /// again when a bomb is added.
    /// </summary>
    public IEnumerator CallSodaBombAnimation()
    {
        yield return new WaitForSeconds(UnityEngine.Random.Range(10, 12));
        if (bombContainer != null && bombContainer.Count>0)
        {
            int randomNumber = UnityEngine.Random.Range(0, bombContainer.Count);
            if (randomNumber < bombContainer.Count)
            {
                GameObject bomb = bombContainer[randomNumber];
                if (bomb != null)
                {
                    yield return new WaitForSeconds(0.1f);
                }
            }          
            StartCoroutine("CallSodaBombAnimation");
        }
    }

    /// <summary>
    /// The flag is a value parameter, so the changes made here stay inside this coroutine. It ends
    /// two seconds after it starts.
    /// </summary>
    IEnumerator soundLoopForPowerBlast(bool soundPlayed)
    {
        soundPlayed = true;
        yield return new WaitForSeconds(2f);
        soundPlayed = false;
    }

    /// <summary>
    /// Lists blocks for the next UpdateMatchBlocks (each once; the list holds until the board is
    /// checked again). With downgrade, each cell's layer is hit now, while its piece is still on it
    /// (a cell without a piece keeps its layer); checkForAdjacent also hits the blockers beside it,
    /// as a match does. hitKind: 1 a player's match, 0 a match or blast of the board, 2 a power
    /// combination.
    /// </summary>
    void addToMatchedBlock(List<BlockManager> blocks, bool checkForAdjacent, int hitKind, bool downgrade = true)
    {
        foreach (BlockManager b in blocks)
        {
            // Null entries are skipped. A cell already listed is skipped too, so a cell shared by
            // two crossing matches is listed and hit once.
            if (b == null || matchedBlock.Contains(b))
            {
                continue;
            }
            matchedBlock.Add(b);
            if (downgrade)
            {
                // Only hitKind 1 passes true for the last two arguments. Board matches (0) and
                // power combinations (2) both pass false.
                DowngradeBlockEnergy(b, checkForAdjacent, hitKind == 1, hitKind == 1);
            }
        }
    }

    /// <summary>
    /// Removes the pieces of every cell in matchedBlock. specialCase 0 destroys them all at once. 1
    /// recycles plain tag "0" pieces that are not in preDowngradedBlocks and destroys the rest. 2
    /// destroys one every 0.15 s, and 3 one every 0.07 s with extra DestroyThisCandy flags. The
    /// coroutine ends only after ProcessCnt falls to zero.
    /// </summary>
    public IEnumerator UpdateMatchBlocks(int specialCase = 0, bool delayForDestroy = true)
    {
        // More than 15 cells, such as 16, passes true to each DestroyThisCandy call.
        bool isMoreCount = matchedBlock.Count > 15 ? true : false;
        // The match sound plays once. Nothing in these methods clears pingForMatchSound, so later
        // calls stay silent until other code resets it.
        if (matchedBlock.Count > 0&&!pingForMatchSound)
        {
            pingForMatchSound = true;
            StartCoroutine(PlayClip(GamePlaySounds.instance.MatchClip));
        }
        // Count is read again on each pass. With specialCase 2 or 3 the loop waits between cells,
        // so cells added to matchedBlock during a wait are also visited.
        for (int i = 0; i < matchedBlock.Count; i++)
        {
            BlockManager b = matchedBlock[i];
            if (b._Candy != null)
            {
                if (specialCase == 0)
                {
                    StartCoroutine(DestroyThisCandy(b, isMoreCount));
                }
                else if (specialCase == 1)
                {
                    if (b._Candy != null&&b._Candy.tag=="0"&& !preDowngradedBlocks.Contains(b))
                    {
                        GameObject candy = b._Candy;
                        UpdateCandyCounter(b, true);
                        StartCoroutine(delayCall(b._Candy.name));
                        // Each blocker kind becomes its movable counterpart once its piece is
                        // recycled; other block types keep their type.
                        if (b._BlockType == (int)BlockType.blocker) { b._BlockType = (int)BlockType.movable; }
                        else if (b._BlockType == (int)BlockType.greenblocker) { b._BlockType = (int)BlockType.greenmovable; }
                        else if (b._BlockType == (int)BlockType.yellowblocker) { b._BlockType = (int)BlockType.yellowmovable; }

                        StartCoroutine(RecycleThisCandy(candy));
                        // Clearing the reference makes the cell read as empty while
                        // RecycleThisCandy works on the piece.
                        b._Candy = null;
                    }
                    else
                    {
                        StartCoroutine(DestroyThisCandy(b, isMoreCount));
                    }
                }
                else if (specialCase == 2)
                {
                    StartCoroutine(DestroyThisCandy(b, isMoreCount));
                    yield return new WaitForSeconds(0.15f);
                }
                else if (specialCase == 3)
                {
                    StartCoroutine(DestroyThisCandy(b, isMoreCount,false,true,true));
                    yield return new WaitForSeconds(0.07f);
                }
                // A column is listed once, and only when its cell had a piece at the time of the
                // loop.
                if (!affectedColumns.Contains(b._ColumnID))
                {
                    affectedColumns.Add(b._ColumnID);
                }
            }
        }
        yield return new WaitUntil(() => ProcessCnt == 0);
    }

    /// <summary>
    /// Counts a piece toward its order and spends it on counted targets. increase with
    /// updatedExternal raises CompletedCount, copies it into TotalCompletedCount and refreshes the
    /// text. increase alone raises only TotalCompletedCount, and false lowers it by one. Only tag
    /// "0" pieces take part.
    /// </summary>
    private void UpdateCandyCounter(BlockManager b, bool increase, bool updatedExternal = false)
    { 
        if (b != null && b._Candy != null)
        {
            // The colour comes from the first seven characters split on '_': "Candy_3,Bomb" gives
            // "Candy_3", then "3", then 3. -1 is passed as the fallback, and a name shorter than
            // seven characters throws.
            int CandyNo = ((b._Candy.name).Substring(0, 7).Split('_'))[1].TryParseInt(-1);
            if (b._Candy.tag == "0")
            {
                {
                    // The order for colour n is the one whose OrderNo is n - 1, so colour 3
                    // updates order 2. A missing order or a colour of -1 changes nothing.
                    OrderManager order = OrderDetails.Find(o => o.OrderNo == CandyNo - 1);
                    if (CandyNo != -1 && order != null)
                    {
                        if (increase)
                        {
                            if (updatedExternal)
                            {
                                order.CompletedCount++;
                                order.TotalCompletedCount = order.CompletedCount;
                                updateTxt_New(order, true);
                            }
                            else { order.TotalCompletedCount++; }
                        }
                        else
                            order.TotalCompletedCount--;
                    }
                }

                // Candidates are targets whose first seven name characters match the piece. A
                // piece already in completedHoneyComb feeds none of them.
                if (colorBlastContainer.Count > 0 && !completedHoneyComb.Contains(b._Candy))
                {
                    List<GameObject> singleCandyBlast = new List<GameObject>();
                    GameObject param = null;
                    int minValue = 9999;
                    foreach (GameObject k in colorBlastContainer)
                    {
                        if (b._Candy.name.Substring(0, 7).Equals(k.name.Substring(0, 7)))
                        {
                            singleCandyBlast.Add(k);
                        }
                    }
                    List<GameObject> boundedColorBlast = new List<GameObject>();
                    // Each pass picks the remaining candidate with the smallest positive "hide"
                    // counter and moves it to boundedColorBlast. A candidate is accepted if its
                    // row lies between TakeBoundry's HigherBoundry and LowerBoundry or inside 0 to
                    // TotalRowCount - 1. When nothing qualifies, null is added.
                    for (int x = 0; x < singleCandyBlast.Count; x++)
                    {
                        foreach (GameObject o in singleCandyBlast)
                        {
                            TextMesh counter1 = o.transform.Find("hide").GetComponent<TextMesh>();
                            if (counter1 != null && GetBlockFromCandy(o)._RowID <= TakeBoundry.LowerBoundry && GetBlockFromCandy(o)._RowID >= TakeBoundry.HigherBoundry)
                            {
                                if (int.Parse(counter1.text) > 0)
                                {
                                    int number = int.Parse(counter1.text);
                                    if (number < minValue)
                                    {
                                        minValue = number;
                                        param = o;
                                    }
                                }
                            }
                            else if (counter1 != null && GetBlockFromCandy(o)._RowID >= 0&& GetBlockFromCandy(o)._RowID <TotalRowCount && int.Parse(counter1.text) > 0)
                            {
                                int number = int.Parse(counter1.text);
                                if (number < minValue)
                                {
                                    minValue = number;
                                    param = o;
                                }
                            }
                        }
                        boundedColorBlast.Add(param);
                        singleCandyBlast.Remove(param);
                        param = null;
                        minValue = 9999;
                    }
                    // cnt starts at 1, the one piece being spent.
                    int cnt = 0;
                    cnt++;
                    bool break1 = false;
                    // Each target takes up to cnt from its counter. With cnt 1 and counter 4, the
                    // counter becomes 3 and the loop stops. When cnt exceeds the counter, that
                    // counter goes to zero and the remainder rem carries over to the next target.
                    foreach (GameObject o in boundedColorBlast)
                    {
                        int rem = 0;
                        if (o != null)
                        {
                            GameObject counter2 = o.transform.Find("main").gameObject;
                            // A pooled copy shows the piece's sprite and badge. It starts at the
                            // piece's x and y at z -4.5 and flies to the target.
                            GameObject Candy = (GameObject)ParticleSpawner.ParticlePool.Spawn("Candy_1_Anim").gameObject;
                            tk2dSprite CandySprite = Candy.GetComponent<tk2dSprite>();
                            CandySprite.spriteId = CandySprite.GetSpriteIdByName(b._Candy.name.Substring(0, 7));
                            string CanNumber = b._Candy.name.Substring(6, 1);
                            Candy.transform.Find("badge").GetComponent<tk2dSprite>().SetSprite("Candy-Badge_" + CanNumber);
                            Candy.transform.position = new Vector3(b._Candy.transform.position.x, b._Candy.transform.position.y, -4.5f);
                            // A target with a child named for this colour also gets its lid
                            // animation and lid sound.
                            if (o.transform.Find("Candy_" + b._Candy.name.Substring(6, 1) + "_Blast") != null)
                            {
                                Transform bposs55 = o.transform.Find("Candy_" + b._Candy.name.Substring(6, 1) + "_Blast").transform;
                                bposs55.transform.Find("honey_comb_jarTop_anim_f").GetComponent<Animator>().SetBool("Honey_Jar_Up", true);
                                StartCoroutine(PlayClip(GamePlaySounds.instance.LidOpenSound));
                            }
                            // Each flight starts 0.05 s later than the previous one, and the delay
                            // wraps to 0 once it passes 0.5: 0.5 goes to 0.55, and the next call
                            // goes to 0.
                            HoneyCombDelay = (HoneyCombDelay > 0.5f) ? 0 : HoneyCombDelay + 0.05f;
                            Vector3 targetPos = Vector3.zero;
                            if (o != null)
                            {
                                targetPos = o.transform.position;
                            }
                            targetPos.y += 0.15f;
                            // While any order has OrderNo 22, each flight also sets
                            // successfullMove.
                            OrderManager o1 = OrderDetails.Find(o2 => o2.OrderNo == 22);
                            if (o1 != null)
                            {
                                successfullMove = true;
                            }
                            // The copy flies to 0.15 above the target after HoneyCombDelay.
                            // collectCandyComplete receives the copy, the target's "main" child
                            // and cnt.
                            Candy.gameObject.AddComponent<SlerpTest9>();
                            Candy.gameObject.GetComponent<SlerpTest9>().delay = HoneyCombDelay;
                            Candy.gameObject.GetComponent<SlerpTest9>().startAnimation(Candy.transform.position, targetPos, new collectCandyComplete(Candy, counter2.transform, null, cnt, null, o));
                            TextMesh counter1 = o.transform.Find("hide").GetComponent<TextMesh>();
                            if (counter1 != null)
                            {
                                int number = int.Parse(counter1.text);
                                if (cnt <= number)
                                {
                                    counter1.text = (number - cnt).ToString();
                                    break1 = true;
                                }
                                else
                                {
                                    rem = cnt - number;
                                    counter1.text = (number - (cnt - rem)).ToString();
                                }
                                // When the counter reaches zero or below, the "main" child is
                                // destroyed and the target is added once to generateColorBlast.
                                if (int.Parse(counter1.text) <= 0)
                                {
                                    Destroy(counter2);
                                    if (!generateColorBlast.Contains(o))
                                    {
                                        generateColorBlast.Add(o);
                                    }
                                }
                            }
                        }
                        if (break1)
                        { break; }
                        cnt = rem;
                    }
                }


                // Same spending scheme for shaped targets. They match on the colour digit against
                // _Color and count with _Count in place of a text counter, and the flight is done
                // with DOTween in place of SlerpTest9.
                if (shapedHCList.Count > 0)
                {
                    List<shapedHCManager> singleCandyBlast = new List<shapedHCManager>();
                    shapedHCManager param = null;
                    int minValue = 9999;
                    foreach (shapedHCManager k in shapedHCList)
                    {
                        if (b._Candy.name.Substring(6, 1) == k._Color.ToString())
                        {
                            singleCandyBlast.Add(k);
                        }
                    }
                    List<shapedHCManager> boundedColorBlast = new List<shapedHCManager>();
                    for (int x = 0; x < singleCandyBlast.Count; x++)
                    {
                        // Each pass moves the remaining target with the smallest positive _Count
                        // into boundedColorBlast, or null when none is left with a positive count.
                        foreach (shapedHCManager o in singleCandyBlast)
                        {
                            if (o._Count > 0)
                            {
                                int number = o._Count;
                                if (number < minValue)
                                {
                                    minValue = number;
                                    param = o;
                                }
                            }

                        }
                        boundedColorBlast.Add(param);
                        singleCandyBlast.Remove(param);
                        param = null;
                        minValue = 9999;
                    }
                    int cnt = 0;
                    cnt++;
                    bool break1 = false;
                    foreach (shapedHCManager o in boundedColorBlast)
                    {
                        int rem = 0;
                        if (o != null)
                        {
                            // The visual belongs to the first shape block's piece. A target
                            // without a "main" child gets no flight, and its count is left as it
                            // is.
                            Transform shapedHc = o._ShapeBlocks[0]._Candy.transform.Find("shapedHC");
                            if (shapedHc.Find("main") != null)
                            {
                                GameObject counter2 = shapedHc.Find("main").gameObject;
                                GameObject Candy = (GameObject)ParticleSpawner.ParticlePool.Spawn("Candy_1_Anim").gameObject;
                                tk2dSprite CandySprite = Candy.GetComponent<tk2dSprite>();
                                CandySprite.spriteId = CandySprite.GetSpriteIdByName(b._Candy.name.Substring(0, 7));
                                string CanNumber = b._Candy.name.Substring(6, 1);
                                Candy.transform.Find("badge").GetComponent<tk2dSprite>().SetSprite("Candy-Badge_" + CanNumber);
                                Candy.transform.position = new Vector3(b._Candy.transform.position.x, b._Candy.transform.position.y, -4.5f);
                                HoneyCombDelay = (HoneyCombDelay > 0.5f) ? 0 : HoneyCombDelay + 0.05f;
                                Vector3 targetPos = Vector3.zero;
                                targetPos = o._ShapeBlocks[0]._Block.position;
                                // The flight ends 5 units lower in z than the block. The copy
                                // shrinks to half size over 0.3 s, starting 0.1 s after the move
                                // begins.
                                targetPos = new Vector3(targetPos.x, targetPos.y, targetPos.z - 5);
                                Candy.transform.DOScale(Vector3.one * 0.5f, 0.3f).SetDelay(HoneyCombDelay + 0.1f).SetEase(Ease.Linear);
                                Candy.transform.DOMove(targetPos, 0.5f).SetDelay(HoneyCombDelay).OnComplete(() =>
                                {
                                    // The lambda captures cnt itself, so destroyCandiesForSHC gets
                                    // the value cnt holds when the 0.5 s move ends, not when it
                                    // was set up.
                                    destroyCandiesForSHC(Candy, counter2, cnt);
                                });
                                int number = o._Count;
                                if (cnt <= number)
                                {
                                    // With cnt 1 and _Count 3, the count becomes 2 and the loop
                                    // stops at the break below.
                                    o._Count = number - cnt;
                                    break1 = true;
                                }
                                else
                                {
                                    rem = cnt - number;
                                    o._Count = number - (cnt - rem);
                                }
                                // A target that reaches zero loses its "main" child and is added
                                // once to doneShapedHC.
                                if (o._Count <= 0)
                                {
                                    Destroy(counter2);
                                    if (!doneShapedHC.Contains(o))
                                    {
                                        doneShapedHC.Add(o);
                                    }
                                }
                                if (break1)
                                { break; }
                                cnt = rem;
                            }
                        }
                    }
                }
            }
        }
    }


    /// <summary>
    /// Shows the splash prefab for candyType under ccc, 0.1 above its centre and 1 unit lower in z,
    /// and removes it after one second.
    /// </summary>
    IEnumerator mixerCollectAnimation(Transform ccc, int candyType)
    {
        GameObject spleshObj = (GameObject)Singleton<StackManager>.Instance.SpawnPrefabFromResources("GamePlay/honey_splash_" + candyType, true);
        spleshObj.transform.SetParent(ccc.transform);
        spleshObj.transform.localPosition = new Vector3(0, 0.1f, -1);
        yield return new WaitForSeconds(1);
        // The check also covers a splash destroyed by other code during the wait, because Unity's
        // null comparison is true for destroyed objects.
        if (spleshObj != null)
        {
            Destroy(spleshObj);
        }
    }
}
