/*
 * Hands out free trophy powers onto the board and animates the +3 moves reward.
 * CallPlaceTrophyPowers checks GameProcess.instance.TrophyPowerDetails for entries with free
 * copies. If the board has at least as many normal candy blocks as copies (TotalTrophyPowers), it
 * waits for PlaceSelectedTrophyPowers; otherwise it sets shouldCallTrophyPowers so placement can
 * be tried later. PlaceSelectedTrophyPowers shows a crown with the current trophy and builds one
 * hidden object per copy tied to a shuffled block. It then flies each object to its block, or runs
 * MoveIncreaseByTrophy for a moves copy. The trophy list is cleared at the end, and input stays
 * blocked while this runs.
 */
using DG.Tweening;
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
    /// Sums GetFreePowerCount over entries flagged isGetFreePower, adding one per copy, so a zero
    /// or negative count adds nothing. Example: flagged entries with counts 2 and 1 plus an
    /// unflagged entry with 4 give 3.
    /// </summary>
    int TotalTrophyPowers()
    {
        int totalFreePower = 0;
        foreach (PowerDetails p in GameProcess.instance.TrophyPowerDetails)
        {
            if (p.isGetFreePower)
            {
                for (int CountData = 0; CountData < p.GetFreePowerCount; CountData++)
                {
                    totalFreePower++;
                }
            }
        }
        return totalFreePower;
    }
    /// <summary>
    /// Shows BlackBG at z -4.8 behind the trophy intro and holds it for 1.8 s. It then starts the
    /// fade-out and deactivates the object in the same frame.
    /// </summary>
    IEnumerator BlackBgAnimForTrophy()
    {
        GamePlayUI.instance.BlackBG.gameObject.SetActive(true);
        GamePlayUI.instance.BlackBG.transform.localPosition = new Vector3(0, 0, -4.8f);
        GamePlayUI.instance.BlackBG.FadeInAlpha(0.3f, 0.7f);
        yield return new WaitForSeconds(1.8f);
        GamePlayUI.instance.BlackBG.FadeOutAlpha(0.3f, 0, false);
        GamePlayUI.instance.BlackBG.gameObject.SetActive(false);

    }
    public IEnumerator CallPlaceTrophyPowers()
    {
        // Does nothing while this component's GameObject is inactive, and shouldCallTrophyPowers
        // is left unchanged in that case.
        if (this.gameObject != null && this.gameObject.activeSelf)
        {
            bool isTorphyPower = false;
            if (GameProcess.instance.TrophyPowerDetails.Count > 0)
            {
                foreach (PowerDetails p in GameProcess.instance.TrophyPowerDetails)
                {
                    if (p.isGetFreePower)
                    {
                        isTorphyPower = true;
                        break;
                    }
                }
                if (isTorphyPower)
                {
                    // Every copy needs its own block, so placement is deferred when blocks are
                    // fewer than copies. Example: 3 copies and 2 blocks set shouldCallTrophyPowers
                    // and place nothing.
                    if (GetNormalCandyBlock().Count < TotalTrophyPowers())
                    {
                        isTorphyPower = false;
                        shouldCallTrophyPowers = true;
                    }
                    if (isTorphyPower)
                    {
                        shouldCallTrophyPowers = false;
                        // Started by name and awaited, so this coroutine resumes only after
                        // PlaceSelectedTrophyPowers has finished.
                        yield return StartCoroutine("PlaceSelectedTrophyPowers");
                    }

                }


            }
        }
    }
    IEnumerator PlaceSelectedTrophyPowers()
    {
        InputController.Instance.DisableInput();
        if (GameProcess.instance.TrophyPowerDetails.Count > 0)
        {
            yield return new WaitForSeconds(0.8f);
            InputController.Instance.DisableInput();
            // This first list only decides whether to run; the targets come from the list fetched
            // and shuffled again after the intro wait.
            List<BlockManager> NormalBlocks = GetNormalCandyBlock();
            if (NormalBlocks.Count > 0)
            {
                ShuffleGenericList(NormalBlocks);
                int BlockIndex = 0;
                List<BlockManager> TargetBlock = new List<BlockManager>();
                List<int> CandyNos = new List<int>();
                StartCoroutine("BlackBgAnimForTrophy");
                // The crown's trophy child whose name equals the current trophy number is shown
                // and the others hidden. For example, number 2 shows the child named "2".
                string trophyName = Singleton<TrophyTournamentManager>.Instance.GetCurrentTrophyNO().ToString();
                Transform crown_intro = ParticleSpawner.ParticlePool.Spawn("crown_intro");
                Transform trophy = crown_intro.Find("golden_trophy/Trophy");
                foreach (Transform item in trophy)
                {
                    if (trophyName == item.name)
                    {
                        item.gameObject.SetActive(true);
                    }
                    else
                    {
                        item.gameObject.SetActive(false);
                    }
                }
                StartCoroutine(PlayClip(GamePlaySounds.instance.Trophy_appear_1));
                crown_intro.position = new Vector3(0, -0.9f, -5);
                yield return new WaitForSeconds(1.1f);
                StartCoroutine(PlayClip(GamePlaySounds.instance.Power_Display_Sound_2));
                NormalBlocks = GetNormalCandyBlock();
                ShuffleGenericList(NormalBlocks);
                List<Transform> powerContainer = new List<Transform>();
                foreach (PowerDetails p in GameProcess.instance.TrophyPowerDetails)
                {
                    if (p.isGetFreePower)
                    {
                        // Each copy takes the next shuffled block and records that block's candy
                        // number, moves copies included, so there must be at least as many blocks
                        // as copies.
                        for (int CountData = 0; CountData < p.GetFreePowerCount; CountData++)
                        {
                            int candyNo = int.Parse((NormalBlocks[BlockIndex]._Candy).name.Substring(6, 1));
                            string powerName = (NormalBlocks[BlockIndex]._Candy).name;

                            Transform boostPower = null;

                            // Ids other than 8, 7, 6 and 11 leave boostPower null, and the scale
                            // line after the branches then throws, so every free trophy entry
                            // needs one of these ids.
                            if (p.power_id == 8)
                            {
                                boostPower = ParticleSpawner.ParticlePool.Spawn("TrophyPower-" + 8);
                                boostPower.SetParent(transform.parent.Find("Canvas"));
                                boostPower.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0f, -50, -830);
                                // The tag carries the power type into SlerpTrophyTrail, which
                                // receives it through int.Parse: 3 for id 8 and 4 for id 7.
                                boostPower.tag = "3";
                            }
                            else if (p.power_id == 7)
                            {
                                boostPower = ParticleSpawner.ParticlePool.Spawn("TrophyPower-" + 7);
                                boostPower.SetParent(transform.parent.Find("Canvas"));
                                boostPower.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0f, -50, -830);
                                boostPower.tag = "4";
                            }
                            else if (p.power_id == 6)
                            {
                                boostPower = ParticleSpawner.ParticlePool.Spawn("TrophyPower-" + 6);
                                boostPower.position = new Vector3(0f, 0f, 0f);
                                // Tag "6" marks a moves copy; it is never flown and is despawned
                                // in the second loop.
                                boostPower.tag = "6";
                            }
                            else if (p.power_id == 11)
                            {
                                // Range(1, 3) gives 1 or 2. 1 leaves the object unrotated and 2
                                // turns it -90 degrees, and the same number becomes its tag and
                                // thus its power type.
                                int randomDir = UnityEngine.Random.Range(1, 3);

                                boostPower = ParticleSpawner.ParticlePool.Spawn("TrophyPower-" + 11);
                                boostPower.position = new Vector3(0f, 0f, 0f);
                                if (randomDir == 1)
                                {
                                    boostPower.eulerAngles = new Vector3(0, 0, 0);
                                }
                                else
                                {
                                    boostPower.eulerAngles = new Vector3(0, 0, -90);
                                }
                                boostPower.SetParent(transform.parent.Find("Canvas"));
                                boostPower.tag = randomDir.ToString();
                            }
                            boostPower.localScale = new Vector3(0.35f, 0.35f, 0.35f);
                            CandyNos.Add(candyNo);
                            TargetBlock.Add(NormalBlocks[BlockIndex]);
                            // Objects start hidden at 0.35 scale and are revealed and scaled to 1
                            // in the next loop.
                            boostPower.gameObject.SetActive(false);
                            powerContainer.Add(boostPower);
                            BlockIndex++;
                        }
                    }
                }
                int powerCount = 0;
                // powerCount counts only flying items, so the k-th non-moves item uses
                // TargetBlock[k - 1] and CandyNos[k - 1]. A block recorded for a moves copy can
                // therefore go to a later flier.
                foreach (Transform item in powerContainer)
                {
                    if (item.tag != "6")
                    {
                        powerCount++;
                        BlockManager targetBlock = (TargetBlock[powerCount - 1]);
                        int candyNumber = CandyNos[powerCount - 1];
                        Transform target = item;
                        target.gameObject.SetActive(true);
                        target.DOScale(new Vector3(1f, 1f, 1f), 0.5f).SetEase(Ease.OutSine);
                        target.gameObject.AddComponent<SlerpTrophyTrail>();
                        // A new SlerpTrophyTrail is added to each object and started from the
                        // object's position toward the target candy, with the tag as the power
                        // type.
                        target.GetComponent<SlerpTrophyTrail>().startAnimation(target.position, targetBlock._Candy.transform.position, targetBlock, int.Parse(target.tag), candyNumber);
                    }
                    else
                    {
                        item.gameObject.SetActive(false);
                        ParticleSpawner.ParticlePool.Despawn(item, 0.001f);
                        item.SetParent(ParticleSpawner.PartiplePoolRoot);
                        // Each moves copy starts its own +3 moves coroutine without waiting for
                        // it.
                        StartCoroutine(MoveIncreaseByTrophy());
                    }
                    StartCoroutine(PlayClip(GamePlaySounds.instance.Power_UpSide_Whoosh_Sound_1, 0.3f));
                }
                // Waits 1.3 s after launching the flights, then returns the crown to the pool
                // under the pool root.
                yield return new WaitForSeconds(1.3f);
                ParticleSpawner.ParticlePool.Despawn(crown_intro, 0.001f);
                crown_intro.SetParent(ParticleSpawner.PartiplePoolRoot);
            }
        }
        yield return new WaitForSeconds(0.2f);
        // The list is cleared whether or not anything was placed, so CallPlaceTrophyPowers finds
        // nothing left afterwards.
        GameProcess.instance.TrophyPowerDetails.Clear();
        StartCoroutine(MatchIndicator.instance.SetBadgeOnCandy());
        InputController.Instance.EnableInput();
    }
    /// <summary>
    /// Flies a +3 moves animation toward the moves counter, adds 3 to moveCount after 1 s and
    /// refreshes the moves text.
    /// </summary>
    public IEnumerator MoveIncreaseByTrophy(bool isfromBoostVideo = false)
    {
        Transform MoveAddobj = Singleton<StackManager>.Instance.
                                      SpawnPrefabFromResources("+3-moves-animation_Trophy", true).transform;
        MoveAddobj.SetParent(transform, false);
        MoveAddobj.position = new Vector3(0f, 0, -7.5f);
        Vector3 moveImage = GamePlayUI.instance.txtMoves.transform.parent.position;
        // The target sits 0.3 below the moves label's parent at z -7.5, and 0.578 lower again in
        // LandscapeLeft.
        moveImage = new Vector3(moveImage.x, moveImage.y - .3f, -7.5f);
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            moveImage = new Vector3(moveImage.x, moveImage.y - .578f, moveImage.z);
        }
        // The end value is set before CreateTween so the rebuilt tween uses it, and the tween is
        // then restarted and played by the id "movePlus".
        MoveAddobj.GetComponent<DOTweenAnimation>().endValueV3 = moveImage;
        MoveAddobj.GetComponent<DOTweenAnimation>().CreateTween();
        MoveAddobj.GetComponent<DOTweenAnimation>().DORestartById("movePlus");
        MoveAddobj.GetComponent<DOTweenAnimation>().DOPlayById("movePlus");

        if (isfromBoostVideo)
        {
            // For the video reward, the inner sprite is moved to the "particle" sorting layer with
            // order 1.
            MoveAddobj.Find("+3-moves-animation").GetComponent<SpriteRenderer>().sortingLayerName = "particle";
            MoveAddobj.Find("+3-moves-animation").GetComponent<SpriteRenderer>().sortingOrder = 1;
        }
        yield return new WaitForSeconds(1.0f);
        // Moves are added only after the 1 s wait, and the animation object is destroyed right
        // after.
        GamePlayUI.instance.moveCount = GamePlayUI.instance.moveCount + 3;
        GamePlayUI.instance.txtMoves.text = GamePlayUI.instance.moveCount.ToString();
        Destroy(MoveAddobj.gameObject);
        StartCoroutine(PlayClip(GamePlaySounds.instance.Life_Text_increase_Sound));
        GameObject objective_complete = ParticleSpawner.ParticlePool.Spawn("objective_complete").gameObject;
        // The particle is put on layer 9 along with all its children and placed 0.3 above the
        // moves text at z -2.
        SetLayerRecursively(objective_complete, 9);
        objective_complete.transform.SetParent(transform);
        objective_complete.transform.position = new Vector3(GamePlayUI.instance.txtMoves.gameObject.transform.position.x,
                                                           GamePlayUI.instance.txtMoves.gameObject.transform.position.y + .3f, -2);
    }
}
