/*
 * Handles what happens when special board pieces are hit, and plays the lightning and particle
 * effects of the rainbow power. The rainbow helpers tween one point of a lightning spline out to a
 * target cell. On arrival they spawn a strike effect, or score the cell and start a power on it.
 * Each caseNN method handles one piece tag: it lowers or raises a count kept in a TextMesh child,
 * updates the matching order in OrderDetails, and, once the piece is used up, empties the cell,
 * shifts the block type and records the column in affectedColumns. Many tags share one route,
 * HitSpecialPiece, then HitPieceHealth, then ClearPieceFromCell. Shared fields such as sound
 * counters, order counts and the piece tracker lists are changed along the way.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using System.Linq;
using DigitalRuby.ThunderAndLightning;
using UnityEngine.UI;

public partial class GamePlay : MonoBehaviour
{

    #region Animations and utilities 
    /// <summary>
    /// Moves spline point index from the spline's first point to pos, then spawns a pooled
    /// "rainbow_strike" there.
    /// </summary>
    void RainbowAnimation(int index, Vector3 pos, LightningSplineScriptForRainbow rainbowSpline, float time)
    {
        // The tween starts at point 0, so the bolt's end grows out of the rainbow's origin.
        Vector3 currentpos = rainbowSpline.LightningPath.List[0];
        currentpos.z = -2f;
        // Each bolt gets a random duration of 0.1 to 0.3 s and a random delay of 0.1 to 0.2 s, so
        // several bolts launched together land at different moments.
        DOTween.To(() => currentpos, x =>
            {
                // The tween interpolates z toward pos.z, so z is pinned back to -2 on every step
                // before the point is written into the spline list.
                currentpos = x;
                currentpos.z = -2f;
                rainbowSpline.LightningPath.List[index] = currentpos;
            }, pos, UnityEngine.Random.Range(0.10f, 0.30f))
            .SetEase(Ease.Linear).SetDelay(UnityEngine.Random.Range(0.1f, 0.2f))
            .OnComplete(() =>
            {
                Transform rainbowStrike = ParticleSpawner.ParticlePool.Spawn("rainbow_strike");
                rainbowStrike.transform.position = new Vector3(pos.x, pos.y, -1f);
                rainbowStrike.gameObject.SetActive(true);
            });
    }

    /// <summary>
    /// Coroutine for the rainbow's final blast: a board-wide burst for two matched rainbows,
    /// otherwise a burst at the rainbow's own cell in its candy colour.
    /// </summary>
    IEnumerator RainbowBlastParticl(BlockManager Rainbow, bool rainbowMatch = false)
    {
        if (rainbowMatch)
        {
            yield return new WaitForSeconds(1.9f);
            Transform rainbow_Blast = ParticleSpawner.ParticlePool.Spawn("Rainbow_blast-rainbow");
            var boardCenterPoint = Vector3.zero;
            // Board centre: x is halfway between the first and last cells of row 0, and y is
            // halfway between the first cells of row 0 and the last row. For example, x values -3
            // and 3 give -3 + 6/2 = 0. This needs a filled _BlockList with _Block set on those
            // corner cells.
            boardCenterPoint = new Vector3(_BlockList[0][0]._Block.position.x + (_BlockList[0][TotalColumnCount - 1]._Block.position.x - _BlockList[0][0]._Block.position.x) / 2, _BlockList[TotalRowCount - 1][0]._Block.position.y + (_BlockList[0][0]._Block.position.y - _BlockList[TotalRowCount - 1][0]._Block.position.y) / 2, -5);
            rainbow_Blast.position = boardCenterPoint;
            rainbow_Blast.gameObject.SetActive(true);
            StartCoroutine(PlayClip(GamePlaySounds.instance.rainbow_2_blast, 0));
        }
        else
        {
            yield return new WaitForSeconds(1.7f);
            Transform rainbow_Blast = ParticleSpawner.ParticlePool.Spawn("Rainbow_blast-blue");
            // Every "basic-" colour child is switched off first, so only the one chosen below is
            // shown.
            foreach (Transform i in rainbow_Blast)
            {
                if (i.name.Contains("basic-"))
                {
                    i.gameObject.SetActive(false);
                }
            }
            if (Rainbow._Candy != null)
            {
                // Colour number from the candy name: take the first 7 characters, split on '_',
                // and parse element 1. A name beginning "Candy_3" gives "3" and selects purple.
                // The name must be at least 7 characters long and contain '_' within them.
                var ColorCandy = (Rainbow._Candy.name.Substring(0, 7)).ToString().Split('_')[1].TryParseInt(1);
                // Numbers 1 to 6 each enable one colour child; any other value leaves every colour
                // child off.
                switch (ColorCandy)
                {
                    case 1:
                        rainbow_Blast.Find("basic-blue").gameObject.SetActive(true);
                        break;
                    case 2:
                        rainbow_Blast.Find("basic-orange").gameObject.SetActive(true);
                        break;
                    case 3:
                        rainbow_Blast.Find("basic-purple").gameObject.SetActive(true);
                        break;
                    case 4:
                        rainbow_Blast.Find("basic-yellow").gameObject.SetActive(true);
                        break;
                    case 5:
                        rainbow_Blast.Find("basic-green").gameObject.SetActive(true);
                        break;
                    case 6:
                        rainbow_Blast.Find("basic-red").gameObject.SetActive(true);
                        break;
                }
            }
            rainbow_Blast.position = new Vector3(Rainbow._Block.transform.position.x, Rainbow._Block.transform.position.y, -5);
            rainbow_Blast.gameObject.SetActive(true);
            StartCoroutine(PlayClip(GamePlaySounds.instance.rainbow_blast, 0));
        }

    }

    /// <summary>
    /// Same spline tween as RainbowAnimation, but it runs longer (0.2 to 0.4 s). On arrival it
    /// plays a sound, adds 250 points at the target cell labelled with rainbowNo, and starts
    /// AddPowerEffectToCandy on that cell with power code 3.
    /// </summary>
    void RainbowAnimationForBomb(int index, BlockManager block, Vector3 pos, LightningSplineScriptForRainbow rainbowSpline, float time, string rainbowNo)
    {
        Vector3 currentpos = rainbowSpline.LightningPath.List[0];
        currentpos.z = -2f;
        DOTween.To(() => currentpos, x =>
            {
                currentpos = x;
                currentpos.z = -2f;
                rainbowSpline.LightningPath.List[index] = currentpos;
            }, pos, UnityEngine.Random.Range(0.20f, 0.40f))
            .SetEase(Ease.Linear).SetDelay(UnityEngine.Random.Range(0.1f, 0.2f))
            .OnComplete(() =>
            {
                StartCoroutine(PlayClip(GamePlaySounds.instance.remainingMoves_2, 0));
                AddScore(250, false, block._Block.position, rainbowNo);
                StartCoroutine(AddPowerEffectToCandy(block, 3, false, true,
                    false, false, 0, "R", false, false, false, false));
            });
    }

    void RainbowAnimationForStripe(int index, BlockManager block, Vector3 pos, LightningSplineScriptForRainbow rainbowSpline, float time, string rainbowNo)
    {
        // Power codes to pick from. The integer overload of Random.Range(0, 2) excludes its
        // maximum, so it returns index 0 or 1, which selects 1 or 2.
        List<int> Randomvalue = new List<int> { 1, 2 };
        Vector3 currentpos = rainbowSpline.LightningPath.List[0];
        currentpos.z = -2f;
        DOTween.To(() => currentpos, x =>
            {
                currentpos = x;
                currentpos.z = -2f;
                rainbowSpline.LightningPath.List[index] = currentpos;
            }, pos, UnityEngine.Random.Range(0.20f, 0.40f))
            .SetEase(Ease.Linear).SetDelay(UnityEngine.Random.Range(0.1f, 0.2f))
            .OnComplete(() =>
            {
                StartCoroutine(PlayClip(GamePlaySounds.instance.remainingMoves_2, 0));
                // Same flow as the bomb version, but it scores 150 and gives a random one of the
                // two codes.
                AddScore(150, false, block._Block.position, rainbowNo);
                StartCoroutine(AddPowerEffectToCandy(block, Randomvalue[UnityEngine.Random.Range(0, 2)], false, true,
                    false, false, 0, "R", false, false, false, false));
            });
    }

    /// <summary>
    /// Removes a counter object from its piece. It is reparented to this GamePlay object and set
    /// 0.1 in front of the block's outer sprite. Its "disable" animation is triggered and its
    /// sparks and idle children are hidden. A disable particle is spawned 0.51 further forward, and
    /// the object is destroyed after 0.5 s.
    /// </summary>
    IEnumerator destroyCounterObj(Transform counterObj, BlockManager b)
    {
        counterObj.SetParent(transform);
        counterObj.position = new Vector3(counterObj.position.x, counterObj.position.y, b._BlockOuterSprite.transform.position.z - 0.1f);
        counterObj.GetComponent<Animator>().SetTrigger("disable");
        counterObj.Find("count&blast_sparks").gameObject.SetActive(false);
        counterObj.Find("count&blast_idle").gameObject.SetActive(false);
        Transform parpota = ParticleSpawner.ParticlePool.Spawn("count&blast_disable");
        parpota.transform.position = new Vector3(counterObj.position.x, counterObj.position.y, counterObj.position.z - 0.51f);
        yield return new WaitForSeconds(0.5f);
        Destroy(counterObj.gameObject);
    }

    /// <summary>
    /// Bug hit: the "damage" text goes up by one per hit, and the bug is removed when it exceeds 1.
    /// Starting from "0", the first hit makes it 1, so the bug stays, a spider (type 2) plays
    /// "hit", and it is added to bugsNotToReset. The second hit makes it 2 and removes it.
    /// </summary>
    void case18(BlockManager b, GameObject _Candy, int dir = 0)
    {
        int kills = int.Parse(b._Candy.transform.Find("damage").GetComponent<TextMesh>().text);
        kills++;
        b._Candy.transform.Find("damage").GetComponent<TextMesh>().text = kills.ToString();
        int type = int.Parse(b._Candy.transform.Find("type").GetComponent<TextMesh>().text);

        if (kills > 1)
        {
            // The ",suffix" is cut from the name before the piece leaves the cell. The name must
            // contain a comma here, because Remove is given the result of IndexOf.
            b._Candy.name = b._Candy.name.Remove(b._Candy.name.IndexOf(','));
            b._Candy = null;

            // The block type shifts 42 to 44, 43 to 45 and 46 to 47; any other type is left as it
            // is. Every used-up case in this file repeats this mapping.
            if (b._BlockType == 42)
                b._BlockType = 44;
            else if (b._BlockType == 43)
                b._BlockType = 45;
            else if (b._BlockType == 46)
                b._BlockType = 47;

            if (_Candy != null)
            {
                StartCoroutine(RecycleThisCandy(_Candy));
                StartCoroutine(bugKill(b, type));
            }
            // A column is listed only once, however many pieces in it are cleared.
            if (!affectedColumns.Contains(b._ColumnID))
            {
                affectedColumns.Add(b._ColumnID);
            }
            // Spiders (type 2) are also tracked in spiderContainer; every bug leaves bugContainer.
            if (type == 2)
                spiderContainer.Remove(_Candy);
            bugContainer.Remove(_Candy);
        }
        else
        {
            if (type == 2)
                b._Candy.transform.Find("SpiderObject").GetComponent<Animator>().SetTrigger("hit");
            bugsNotToReset.Add(_Candy);
        }
    }

    /// <summary>
    /// Worm hit: "health" drops by one per hit. While order 31 exists, every hit counts as a
    /// successful move. At 0 or below, the worm's type (1 to 6) selects which death counter goes
    /// up.
    /// </summary>
    IEnumerator case43(BlockManager b, GameObject _Candy, int dir = 0)
    {
        int health = int.Parse(b._Candy.transform.Find("health").GetComponent<TextMesh>().text);
        health--;
        b._Candy.transform.Find("health").GetComponent<TextMesh>().text = health.ToString();
        Transform wormObj = b._Candy.transform.Find("worm");

        wormObj.GetComponent<wormAnim>().hitAnim();
        OrderManager oder = OrderDetails.Find(o => o.OrderNo == 31);
        if (oder != null)
        {
            successfullMove = true;
        }

        if (health <= 0)
        {
            int type = int.Parse(b._Candy.transform.Find("type").GetComponent<TextMesh>().text);

            if (type == 1)
                singleLayerMovingWormDeath++;
            else if (type == 2)
                doubleLayerMovingWormDeath++;
            else if (type == 3)
                singleLayerStaticWormDeath++;
            else if (type == 4)
                doubleLayerStaticWormDeath++;
            else if (type == 5)
                singleLayerFlyingWormDeath++;
            else if (type == 6)
                doubleLayerFlyingWormDeath++;

            // wormDeathSoundCounter cycles 0, 1, 2, 3, 4, 0, so successive deaths play smallHit1
            // through smallHit5 in turn and then start over.
            if (wormDeathSoundCounter == 0)
            {
                wormDeathSoundCounter = 1;
                StartCoroutine(PlayClip(GamePlaySounds.instance.smallHit1, 0));
            }
            else if (wormDeathSoundCounter == 1)
            {
                wormDeathSoundCounter = 2;
                StartCoroutine(PlayClip(GamePlaySounds.instance.smallHit2, 0));
            }
            else if (wormDeathSoundCounter == 2)
            {
                wormDeathSoundCounter = 3;
                StartCoroutine(PlayClip(GamePlaySounds.instance.smallHit3, 0));
            }
            else if (wormDeathSoundCounter == 3)
            {
                wormDeathSoundCounter = 4;
                StartCoroutine(PlayClip(GamePlaySounds.instance.smallHit4, 0));
            }
            else if (wormDeathSoundCounter == 4)
            {
                wormDeathSoundCounter = 0;
                StartCoroutine(PlayClip(GamePlaySounds.instance.smallHit5, 0));
            }

            StartCoroutine(PlayClip(GamePlaySounds.instance.wormDeath, 0.2f));
            // The worm is moved up to its grandparent so its 0.5 s shrink keeps playing after the
            // candy is recycled. The 0.5 s wait below matches that tween before the worm is
            // destroyed.
            wormObj.SetParent(wormObj.parent.parent);
            wormObj.DOScale(new Vector3(0.0f, 0.0f, 0.0f), 0.5f).SetEase(Ease.InBack);
            Transform wormHitSmoke = ParticleSpawner.ParticlePool.Spawn("worm_death_smoke-small");
            wormHitSmoke.position = new Vector3(wormObj.position.x, wormObj.position.y, wormObj.position.z - 0.5f);
            b._Candy.name = b._Candy.name.Remove(b._Candy.name.IndexOf(','));
            b._Candy = null;
            if (oder != null)
            {
                // Order 31 advances only when a worm dies, and TotalCompletedCount is kept equal
                // to CompletedCount.
                oder.CompletedCount++;
                oder.TotalCompletedCount = oder.CompletedCount;
                updateTxt_New(oder, true);
            }
            if (b._BlockType == 42)
                b._BlockType = 44;
            else if (b._BlockType == 43)
                b._BlockType = 45;
            else if (b._BlockType == 46)
                b._BlockType = 47;

            if (_Candy != null)
            {
                StartCoroutine(RecycleThisCandy(_Candy));
            }

            if (!affectedColumns.Contains(b._ColumnID))
            {
                affectedColumns.Add(b._ColumnID);
            }
            yield return new WaitForSeconds(0.5f);
            Destroy(wormObj.gameObject);
        }
        else
        {
            StartCoroutine(PlayClip(GamePlaySounds.instance.smallWormDeath, 0));
        }
    }

    /// <summary>
    /// Candy bag hit. The bag number is the single character at index 6 of the name. Each hit
    /// lowers "health": at 2 the top layer breaks, at 1 the bottom layer breaks, and at 0 the bag
    /// is collected for 3000 points.
    /// </summary>
    IEnumerator case50(BlockManager b, GameObject _Candy, bool fromDestroyAdjecent)
    {
        TextMesh healthText = b._Candy.transform.Find("health").GetComponent<TextMesh>();
        int candyNo = int.Parse(b._Candy.name.Substring(6, 1));
        int health = int.Parse(healthText.text);
        health--;
        OrderManager oder = OrderDetails.Find(o => o.OrderNo == 15);
        if (oder != null)
        {
            successfullMove = true;
        }
        if (health <= 0)
        {
            AddScore(3000, true, new Vector3());
            candyBagList.Remove(b._Candy);
            b._Candy = null;

            if (b._BlockType == 42)
                b._BlockType = 44;
            else if (b._BlockType == 43)
                b._BlockType = 45;
            else if (b._BlockType == 46)
                b._BlockType = 47;

            // The flying bag is shown only when objectives[2] is set and order 15 exists. In that
            // case TotalCompletedCount goes up at once.
            if (objectives[2] && oder != null)
            {
                Transform ordObj = ObjectiveRootContainer.Find("img-gameobjective-15").Find("img-objective");
                GameObject candySmall = (GameObject)Instantiate(Resources.Load("Particles/christmas/Prefabs/2017_updates/candyBagSmall"));
                candySmall.name = "candyBag";
                candySmall.transform.Find("GameObject").GetComponent<tk2dSprite>().SetSprite("Candy_" + candyNo + "_bag3");
                candySmall.transform.position = new Vector3(b._Block.position.x, b._Block.position.y, -7.5f);
                candySmall.SetLayerRecursively(9);
                Vector3 target = new Vector3(ordObj.position.x, ordObj.position.y - 0.25f, -1.5f);
                Vector3 midpoint = Vector3.zero;
                // The curve's midpoint is offset up by 0.8 and right by 1 for columns below 5, or
                // by 0.8 for the others.
                if (b._ColumnID < 5)
                {
                    midpoint = new Vector3(candySmall.transform.position.x + 1f, candySmall.transform.position.y + 0.8f, -5f);
                }
                else
                {
                    midpoint = new Vector3(candySmall.transform.position.x + 0.8f, candySmall.transform.position.y + 0.8f, -5f);
                }
                if (oder != null)
                {
                    oder.TotalCompletedCount++;
                    StartCoroutine(OnObjectiveCompleteParticle(ordObj, 1.5f, true, true, true));
                }
                StartCoroutine(PlayClip(GamePlaySounds.instance.Last_Grapse_free_sound, 0));
                candySmall.transform.DOScale(new Vector3(1.75f, 1.75f, 2f), 0.35f).SetEase(Ease.OutBounce).OnComplete(() =>
                {
                    ParachuteCollectSound++;
                    // Each collected bag raises ParachuteCollectSound, and the flight is delayed
                    // by 0.07 s per count, so several bags leave one after another.
                    candySmall.transform.DOPath(new Vector3[] { midpoint, target }, 0.8f, PathType.CatmullRom, PathMode.Sidescroller2D)
                        .SetEase(Ease.InSine).SetDelay(0.07f * ParachuteCollectSound).OnComplete(() =>
                        {
                            destroyCollectCandyBag(new collectCandyComplete(candySmall, ordObj));
                        });
                    candySmall.transform.DOScale(new Vector3(0.6f, 0.6f, 0.6f), 0.8f).SetEase(Ease.InSine);
                });
            }

            if (_Candy != null)
            {
                StartCoroutine(RecycleThisCandy(_Candy));
            }
            if (!affectedColumns.Contains(b._ColumnID))
            {
                affectedColumns.Add(b._ColumnID);
            }

            yield return new WaitForSeconds(0f);
        }
        else
        {
            // A hit that does not empty the bag scores 500 when it comes from a neighbouring
            // match, or 750 otherwise.
            if (fromDestroyAdjecent)
            {
                AddScore(500, true, new Vector3());
            }
            else
            {
                AddScore(750, true, new Vector3());
            }
            healthText.text = health.ToString();
            Transform candyBag = b._Candy.transform.Find("CandyBag");
            tk2dSprite CandyBagSprite = candyBag.GetComponent<tk2dSprite>();
            // The sprite and particle are picked by the count left after this hit; the bag number
            // keeps the colour.
            if (health == 2)
            {
                Transform candyTop = ParticleSpawner.ParticlePool.Spawn("candy_bag-top-" + candyNo);
                candyTop.position = new Vector3(_Candy.transform.position.x, _Candy.transform.position.y, _Candy.transform.position.z - 1.51f);
                StartCoroutine(PlayClip(GamePlaySounds.instance.candyBagLayerBreak1, 0));
                CandyBagSprite.SetSprite("Candy_" + candyNo + "_bag2");
            }
            else if (health == 1)
            {
                Transform candyBot = ParticleSpawner.ParticlePool.Spawn("candy_bag-bot-" + candyNo);
                candyBot.position = new Vector3(_Candy.transform.position.x, _Candy.transform.position.y, _Candy.transform.position.z - 1.51f);
                StartCoroutine(PlayClip(GamePlaySounds.instance.candyBagLayerBreak2, 0));
                CandyBagSprite.SetSprite("Candy_" + candyNo + "_bag3");

            }
        }
    }



    /// <summary>
    /// Moving piece reaching its goal: order 33 is counted, and the piece leaves the moving-down
    /// list if it is there, or the moving-up list otherwise.
    /// </summary>
    IEnumerator case45(BlockManager b, GameObject _Candy)
    {
        OrderManager oder = OrderDetails.Find(o => o.OrderNo == 33);
        if (oder != null)
        {
            oder.CompletedCount++;
            oder.TotalCompletedCount = oder.CompletedCount;
        }
        if (movingDownObjectList.Contains(b._Candy))
        {
            movingDownObjectList.Remove(b._Candy);
        }
        else
        {
            movingUpObjectList.Remove(b._Candy);
        }
        b._Candy = null;

        if (b._BlockType == 42)
            b._BlockType = 44;
        else if (b._BlockType == 43)
            b._BlockType = 45;
        else if (b._BlockType == 46)
            b._BlockType = 47;

        if (_Candy != null)
        {
            StartCoroutine(RecycleThisCandy(_Candy));
        }
        if (!affectedColumns.Contains(b._ColumnID))
        {
            affectedColumns.Add(b._ColumnID);
        }
        yield return new WaitForSeconds(0f);
    }

    void case44(BlockManager b)
    {
        // The block is only queued here; affectedColorGenerator is handled elsewhere.
        affectedColorGenerator.Add(b);
    }

    /// <summary>
    /// Fruit basket hit, which does something only while order 9 exists. The basket kind is read
    /// from the tag of child "iddddd". Tag "0" scores 250 for a neighbouring match or 350 directly;
    /// other tags score 350 or 500.
    /// </summary>
    IEnumerator case48(BlockManager b, bool fromAdjecentMatch)
    {
        string id = b._Candy.transform.Find("fruitBasket").Find("iddddd").tag;
        OrderManager oder = OrderDetails.Find(o => o.OrderNo == 9);
        if (oder != null)
        {
            if (id == "0")
            {
                if (fromAdjecentMatch)
                {
                    AddScore(250, true, new Vector3());
                }
                else
                {
                    AddScore(350, true, new Vector3());
                }
            }
            else
            {
                if (fromAdjecentMatch)
                {
                    AddScore(350, true, new Vector3());
                }
                else
                {
                    AddScore(500, true, new Vector3());
                }
            }
            b._Candy.transform.Find("fruitBasket").Find("basket-" + id).GetComponent<Animator>().SetTrigger("throwGumball");
            Transform blinkParticle = b._Candy.transform.Find("fruitBasket").Find("apple_release");
            blinkParticle.gameObject.SetActive(true);
            Transform ordObj = ObjectiveRootContainer.Find("img-gameobjective-9").Find("img-objective");

            // TotalCompletedCount rises at once, but CompletedCount only rises when the apple
            // lands, so the total runs ahead while apples are in flight.
            oder.TotalCompletedCount++;
            GameObject apple = ParticleSpawner.ParticlePool.Spawn("FruitBoxApple").gameObject;
            apple.transform.position = new Vector3(b._Block.transform.position.x, b._Block.transform.position.y, b._Block.transform.position.z);
            apple.transform.localScale = new Vector3(0f, 0f, 0f);
            apple.transform.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
            apple.gameObject.SetActive(true);

            Vector3 Midtarget = Vector3.zero;
            Vector3 target = new Vector3(ordObj.position.x, ordObj.position.y - 0.3f, -1f);


            // In LandscapeLeft the curve always bends right. Otherwise it bends toward the side
            // the objective icon is on.
            if(Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
                Midtarget = new Vector3(apple.transform.position.x + 0.65f, apple.transform.position.y - 0.4f, -3f);
            else if (target.x > apple.transform.position.x)
                Midtarget = new Vector3(apple.transform.position.x + 0.65f, apple.transform.position.y - 0.4f, -3f);
            else
                Midtarget = new Vector3(apple.transform.position.x - 0.65f, apple.transform.position.y - 0.4f, -3f);

            // Only the first three apples (FruitSound 1 to 3) play the bounce sound.
            FruitSound++;
            if (FruitSound < 4)
            {
                StartCoroutine(PlayClip(GamePlaySounds.instance.Fruit_Basket_Bounce, 0));
            }
            apple.transform.DOScale(new Vector3(0.5f, 0.5f, 0.5f), 0.35f).SetEase(Ease.Linear);
            apple.transform.DOMove(new Vector3(apple.transform.position.x, apple.transform.position.y + 0.8f, -3f), 0.35f, false).SetEase(Ease.Linear).OnComplete(() =>
            {
                apple.transform.DOScale(new Vector3(0.8f, 0.8f, 0.8f), 0.25f).SetEase(Ease.OutBounce).OnComplete(() =>
                {
                    // collectionCnt adds 0.05 s of delay per apple, so apples arrive in sequence.
                    collectionCnt++;
                    apple.transform.DOScale(new Vector3(0.4f, 0.4f, 0.4f), 0.9f).SetEase(Ease.Linear).SetDelay(0.05f * (collectionCnt));

                    apple.transform.DOPath(new Vector3[] { Midtarget, target }, 0.9f, PathType.CatmullRom, PathMode.Sidescroller2D)
                        .SetEase(GamePlayInput.instance.Apple).SetDelay(0.05f * (collectionCnt)).OnComplete(() =>
                        {
                            if (oder != null)
                            {
                                oder.CompletedCount++;
                                StartCoroutine(OnObjectiveCompleteParticle(oder.OrderText.transform.parent.Find("img-objective"), 0f, true, true, true));
                                updateTxt_New(oder, true);
                            }

                            apple.transform.GetComponent<SpriteRenderer>().DOFade(0.4f, 0.1f).OnComplete(() =>
                            {
                                // Once faded to 0.4 alpha, the apple goes back to the particle
                                // pool and under its root.
                                ParticleSpawner.ParticlePool.Despawn(apple.transform, 0.001f);
                                apple.transform.SetParent(ParticleSpawner.PartiplePoolRoot);
                            });
                        });
                });
            });
            yield return null;
        }
    }
    #endregion

    #region Special pieces hit by a match, a power or a match beside them
    /// <summary>
    /// Takes a piece off the board: it goes back to the pool, its cell is emptied and its column is
    /// refilled.
    /// </summary>
    void ClearPieceFromCell(BlockManager b, GameObject _Candy)
    {
        // The cell is cleared only if it still holds this piece, so a piece already moved into the
        // cell is kept.
        if (b._Candy == _Candy)
        {
            b._Candy = null;
        }
        EmptyCell(b);
        if (_Candy != null)
        {
            // Power names carry a ",suffix"; the pool gets the plain name back.
            if (_Candy.name.IndexOf(',') > 0)
            {
                _Candy.name = _Candy.name.Remove(_Candy.name.IndexOf(','));
            }
            StartCoroutine(RecycleThisCandy(_Candy));
        }
        // A column is recorded once even when several pieces in it are cleared in one pass.
        if (!affectedColumns.Contains(b._ColumnID))
        {
            affectedColumns.Add(b._ColumnID);
        }
    }

    /// <summary>
    /// One hit on a piece that takes several: its "health" (or "counter") text goes down by one.
    /// True when the piece is used up; a piece without a count is used up by one hit.
    /// </summary>
    bool HitPieceHealth(GameObject _Candy)
    {
        // The count is looked for under "health" first, then under "counter".
        Transform health = _Candy.transform.Find("health");
        if (health == null)
        {
            health = _Candy.transform.Find("counter");
        }
        TextMesh text = health != null ? health.GetComponent<TextMesh>() : null;
        if (text == null)
        {
            return true;
        }
        // For example, "3" becomes 2 and returns false, and "1" becomes 0 and returns true. The
        // shown text never goes below 0: "0" gives -1, which is shown as "0" and returns true.
        int left = text.text.TryParseInt(1) - 1;
        text.text = Mathf.Max(left, 0).ToString();
        // The first Animator under the piece is given "hit" on every hit, the last one included.
        Animator animator = _Candy.GetComponentInChildren<Animator>();
        if (animator != null)
        {
            animator.SetTrigger("hit");
        }
        return left <= 0;
    }

    /// <summary>
    /// The common hit of the pieces below: a small hit sound and a splash, score, and the piece is
    /// cleared when it has taken its last hit. The pieces made by the level's generators leave their
    /// lists with it.
    /// </summary>
    void HitSpecialPiece(BlockManager b, GameObject _Candy, string particleName, int score, bool fromAdjecent)
    {
        // hitCount 1 to 5 pick smallHit1 to smallHit5; from the sixth hit on no hit sound plays.
        // The counter is not reset in this method.
        hitCount++;
        if (hitCount <= 5)
        {
            StartCoroutine(PlayClip(hitCount == 1 ? GamePlaySounds.instance.smallHit1 : hitCount == 2 ? GamePlaySounds.instance.smallHit2 : hitCount == 3 ? GamePlaySounds.instance.smallHit3 : hitCount == 4 ? GamePlaySounds.instance.smallHit4 : GamePlaySounds.instance.smallHit5));
        }
        Transform splash = ParticleSpawner.ParticlePool.Spawn(particleName);
        splash.position = new Vector3(b._Block.position.x, b._Block.position.y, b._Block.position.z - 2f);
        // Any hit sets successfullMove, even one that leaves the piece on the board.
        successfullMove = true;
        if (HitPieceHealth(_Candy))
        {
            // A neighbouring hit halves the score with integer division: 500 becomes 250, and 300
            // becomes 150.
            AddScore(fromAdjecent ? score / 2 : score, true, new Vector3());
            // The piece is taken out of every tracker list, whichever one held it, before its cell
            // is cleared.
            colorChangerList.Remove(_Candy);
            powerBlastObj.Remove(_Candy);
            OpenCloseObjList.Remove(_Candy);
            EMoveOpenCloseObjList.Remove(_Candy);
            wormEggObjList.Remove(_Candy);
            bubbleFishObjList.Remove(_Candy);
            giftContainer.Remove(_Candy);
            LockContainer.Remove(_Candy);
            ClearPieceFromCell(b, _Candy);
        }
    }

    // Tag 8: the object box, broken by one hit.
    void case8(BlockManager b, GameObject _Candy)
    {
        HitSpecialPiece(b, _Candy, "box_break", 500, false);
        StartCoroutine(PlayClip(GamePlaySounds.instance.BirdPlasticBoxBreak));
    }

    // Tag 40: the colour shell, which opens after its hits.
    IEnumerator case40(BlockManager b, GameObject _Candy, string adjecentMatchNo = "0")
    {
        // An adjecentMatchNo other than "0" counts as a neighbouring hit and earns half the score.
        HitSpecialPiece(b, _Candy, "shell_break", 500, adjecentMatchNo != "0");
        yield return new WaitForSeconds(0.1f);
    }

    // Tag 47: the gum ball machine.
    IEnumerator case47(BlockManager b, GameObject _Candy, bool fromDestroyAdjecent = false)
    {
        HitSpecialPiece(b, _Candy, "gumball_break", 500, fromDestroyAdjecent);
        yield return null;
    }

    // Tag 49: the jar that makes a power.
    IEnumerator case49(BlockManager b, GameObject _Candy, bool fromDestroyAdjecent = false)
    {
        HitSpecialPiece(b, _Candy, "jar_break", 500, fromDestroyAdjecent);
        StartCoroutine(PlayClip(GamePlaySounds.instance.jarGeneratePower));
        yield return null;
    }

    // Tag 51: the worm egg.
    void case51(BlockManager b, GameObject _Candy, bool fromDestroyAdjecent = false)
    {
        HitSpecialPiece(b, _Candy, "worm_egg_break", 500, fromDestroyAdjecent);
    }

    // Tag 52: the bubble.
    void case52(BlockManager b, GameObject _Candy, bool fromDestroyAdjecent = false)
    {
        HitSpecialPiece(b, _Candy, "bubble_break", 300, fromDestroyAdjecent);
        StartCoroutine(PlayClip(GamePlaySounds.instance.bubbleHurdle));
    }

    // Tag 53: the bug.
    void case53(BlockManager b, GameObject _Candy)
    {
        HitSpecialPiece(b, _Candy, "bug_kill", 500, false);
    }

    // Tag 54: the popcorn chocolate.
    void case54(BlockManager b, GameObject _Candy, bool fromDestroyAdjecent = false)
    {
        // The counter goes up on every hit, not only when the piece is cleared. The same holds for
        // the counters in the cases below.
        PopCornChocolateCount++;
        HitSpecialPiece(b, _Candy, "popcorn_break", 500, fromDestroyAdjecent);
    }

    // Tag 55: the open and close oven.
    IEnumerator case55(BlockManager b, bool fromDestroyAdjecent = false)
    {
        collectedOpenCloseCounter++;
        // The piece is taken from the cell itself, since no separate candy is passed in.
        HitSpecialPiece(b, b._Candy, "oven_break", 500, fromDestroyAdjecent);
        yield return null;
    }

    // Tag 56: the cake box.
    void case56(BlockManager b, GameObject _Candy, bool fromDestroyAdjecent = false)
    {
        cakeBoxCnt++;
        HitSpecialPiece(b, _Candy, "cake_box_break", 500, fromDestroyAdjecent);
    }

    // Tag 57: the wooden top; a hammer breaks it at once.
    void case57(BlockManager b, GameObject _Candy, bool fromDestroyAdjecent = false, bool isFromhammer = false)
    {
        WoodenTopCount++;
        if (isFromhammer)
        {
            // A hammer sets the count to "1", so the single call below takes it to 0 and clears
            // the piece.
            Transform health = _Candy.transform.Find("health");
            if (health != null && health.GetComponent<TextMesh>() != null)
            {
                health.GetComponent<TextMesh>().text = "1";
            }
        }
        HitSpecialPiece(b, _Candy, "wooden_break", 500, fromDestroyAdjecent);
    }

    // Tag 58: the mine piece.
    void case58(BlockManager b, GameObject _Candy, bool fromDestroyAdjecent = false)
    {
        HitSpecialPiece(b, _Candy, "mine_piece_cut", 300, fromDestroyAdjecent);
    }

    // Tag 59: the cage.
    void case59(BlockManager b, GameObject _Candy, bool fromDestroyAdjecent = false)
    {
        CageBreakSound++;
        HitSpecialPiece(b, _Candy, "cage_break", 500, fromDestroyAdjecent);
    }

    // Tag 60: the walnut.
    void case60(BlockManager b, GameObject _Candy)
    {
        HitSpecialPiece(b, _Candy, "wallnut_break", 500, false);
    }

    // Tag 61: the parachute.
    void case61(BlockManager b, GameObject _Candy)
    {
        ParachuteCollectSound++;
        HitSpecialPiece(b, _Candy, "parachute_collect", 500, false);
    }

    // Tag 63: the frozen fruit.
    IEnumerator case63(BlockManager b, GameObject _Candy, bool fromDestroyAdjecent = false, string adjecentMatchNo = "0")
    {
        // The break sound plays before the hit, whether or not this hit clears the fruit.
        StartCoroutine(PlayClip(GamePlaySounds.instance.FrozenFruitBreak));
        HitSpecialPiece(b, _Candy, "frozen_fruit_break", 500, fromDestroyAdjecent);
        yield return null;
    }
    #endregion
}
