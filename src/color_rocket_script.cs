/*
 * Drives the countdown visuals of a rocket piece and its launch. rocketProcess takes a counter
 * from "5" down to "1" and sets the wicks, spark, ignition, trail and both animators for that
 * stage, either snapping to it or tweening from the stage before. triggerRocket detaches the
 * current top, flies it off and destroys it, then resetRocket spawns a fresh top and snaps it to
 * the remaining count. rocketProcess sets the shared rocketTop field, so it must run before
 * triggerRocket, which clears it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class color_rocket_script : MonoBehaviour     
{
    /// <summary>
    /// Assigned in the Inspector and kept across launches, unlike the ignition and trail, which
    /// live under RocketTop and are looked up again on each rocketProcess call because
    /// triggerRocket replaces that child.
    /// </summary>
    [SerializeField]
    GameObject color_rocket_spark, wick1, wick2;
    GameObject color_rocket_ignition, color_rocket_trail;

    Transform rocketTop;

    public void rocketProcess(string counter, bool direct=false)
    {
        rocketTop = transform.Find("RocketTop");
        color_rocket_ignition = rocketTop.Find("color rocket_ignition").gameObject;
        color_rocket_trail = rocketTop.Find("color rocket_trail").gameObject;

        // Direct mode sets every element for the stage outright, so it works with no earlier
        // stage, as after a reset.
        if(direct)
        {
            if (counter == "5")
            {
                rocketTop.GetComponent<Animator>().enabled = false;
                transform.Find("ring_top").GetComponent<Animator>().enabled = false;
                color_rocket_ignition.SetActive(false);
                color_rocket_trail.SetActive(false);
                color_rocket_spark.SetActive(false);
                wick1.GetComponent<SpriteRenderer>().size = new Vector2(0.12f, 0.55f);
                wick2.GetComponent<SpriteRenderer>().size = new Vector2(-0.347f, 0.11f);
            }
            else if (counter == "4")
            {
                rocketTop.GetComponent<Animator>().enabled = false;
                transform.Find("ring_top").GetComponent<Animator>().enabled = false;
                color_rocket_ignition.SetActive(false);
                color_rocket_trail.SetActive(false); 
                color_rocket_spark.SetActive(true);
                color_rocket_spark.transform.localPosition = new Vector3(-0.32f, 0.19f, color_rocket_spark.transform.localPosition.z);
                wick1.GetComponent<SpriteRenderer>().size = new Vector2(0.12f, 0.55f);
                wick2.GetComponent<SpriteRenderer>().size = new Vector2(-0.347f, 0.11f);
            }
            else if (counter == "3")
            {
                rocketTop.GetComponent<Animator>().enabled = false;
                transform.Find("ring_top").GetComponent<Animator>().enabled = false;
                color_rocket_ignition.SetActive(false);
                color_rocket_trail.SetActive(false); 
                color_rocket_spark.SetActive(true);
                color_rocket_spark.transform.localPosition = new Vector3(-0.28f, -0.1f, color_rocket_spark.transform.localPosition.z);
                    
                wick1.GetComponent<SpriteRenderer>().size = new Vector2(0.12f, 0.25f);
                wick2.GetComponent<SpriteRenderer>().size = new Vector2(-0.347f, 0.11f);
            }
            else if (counter == "2")
            {
                rocketTop.GetComponent<Animator>().enabled = false;
                transform.Find("ring_top").GetComponent<Animator>().enabled = false;
                color_rocket_ignition.SetActive(false);
                color_rocket_trail.SetActive(false);
                color_rocket_spark.SetActive(true);
                color_rocket_spark.transform.localPosition = new Vector3(-0.23f, -0.32f, color_rocket_spark.transform.localPosition.z);

                wick1.GetComponent<SpriteRenderer>().size = new Vector2(0.12f, 0.0f);
                wick2.GetComponent<SpriteRenderer>().size = new Vector2(-0.347f, 0.11f);
            }
            else if (counter == "1")
            {
                rocketTop.GetComponent<Animator>().enabled = true;
                transform.Find("ring_top").GetComponent<Animator>().enabled = true;
                color_rocket_ignition.SetActive(true);
                color_rocket_trail.SetActive(true);
                color_rocket_spark.SetActive(false);

                wick1.GetComponent<SpriteRenderer>().size = new Vector2(0.12f, 0f);
                wick2.GetComponent<SpriteRenderer>().size = new Vector2(0f, 0.11f);
            }   
        }
        else
        {
            if (counter == "5")
            {
                rocketTop.GetComponent<Animator>().enabled = false;
                transform.Find("ring_top").GetComponent<Animator>().enabled = false;
                color_rocket_ignition.SetActive(false);
                color_rocket_trail.SetActive(false);
                color_rocket_spark.SetActive(false);
                wick1.GetComponent<SpriteRenderer>().size = new Vector2(0.12f, 0.55f);
                wick2.GetComponent<SpriteRenderer>().size = new Vector2(-0.347f, 0.11f);
            }
            else if (counter == "4")
            {
                rocketTop.GetComponent<Animator>().enabled = false;
                transform.Find("ring_top").GetComponent<Animator>().enabled = false;
                color_rocket_ignition.SetActive(false);
                color_rocket_trail.SetActive(false); 
                color_rocket_spark.SetActive(true);
                color_rocket_spark.transform.localPosition = new Vector3(-0.32f, 0.19f, color_rocket_spark.transform.localPosition.z); 
                wick1.GetComponent<SpriteRenderer>().size = new Vector2(0.12f, 0.55f);
                wick2.GetComponent<SpriteRenderer>().size = new Vector2(-0.347f, 0.11f);
            }
            else if (counter == "3")
            {
                rocketTop.GetComponent<Animator>().enabled = false;
                transform.Find("ring_top").GetComponent<Animator>().enabled = false;
                color_rocket_ignition.SetActive(false);
                color_rocket_trail.SetActive(false);
                color_rocket_spark.SetActive(true);
                // The spark slides to the stage-3 position while updateWick1 shrinks the vertical
                // wick from 0.55 to 0.25.
                color_rocket_spark.transform.DOLocalMove(new Vector3(-0.28f, -0.1f, color_rocket_spark.transform.localPosition.z), 0.5f);
                DOTween.To(updateWick1, 0.55f, 0.25f, 0.5f);
                wick2.GetComponent<SpriteRenderer>().size = new Vector2(-0.347f, 0.11f);
            }
            else if (counter == "2")
            {
                rocketTop.GetComponent<Animator>().enabled = false;
                transform.Find("ring_top").GetComponent<Animator>().enabled = false;
                color_rocket_ignition.SetActive(false);
                color_rocket_trail.SetActive(false);
                color_rocket_spark.SetActive(true);
                color_rocket_spark.transform.DOLocalMove(new Vector3(-0.23f, -0.32f, color_rocket_spark.transform.localPosition.z), 0.5f);
                DOTween.To(updateWick1, 0.25f, 0f, 0.5f);
                wick2.GetComponent<SpriteRenderer>().size = new Vector2(-0.347f, 0.11f);
            }
            else if (counter == "1")
            {
                // Only the spark and the two wicks change here; ignition, trail and animators are
                // switched on by updateWick2 once its tween reaches 0.
                color_rocket_spark.transform.DOLocalMove(new Vector3(0.01f, -0.27f, color_rocket_spark.transform.localPosition.z), 0.5f);
                wick1.GetComponent<SpriteRenderer>().size = new Vector2(0.12f, 0f);
                DOTween.To(updateWick2, -0.347f, 0f, 0.5f);
            }
        }  
    }

    /// <summary>
    /// Setter for the vertical wick tween: the width stays at 0.12 and only the height follows the
    /// tweened value.
    /// </summary>
    void updateWick1(float val)
    {
        wick1.GetComponent<SpriteRenderer>().size = new Vector2(0.12f, val);
    }

    void updateWick2(float val)
    {
        wick2.GetComponent<SpriteRenderer>().size = new Vector2(val, 0.11f);
        // The horizontal wick tween runs from -0.347 to 0, so this branch fires on its final step
        // and leaves the rocket in the same state as direct stage 1.
        if (val == 0f)
        {
            color_rocket_spark.SetActive(false);
            color_rocket_ignition.SetActive(true);
            color_rocket_trail.SetActive(true);
            transform.Find("ring_top").GetComponent<Animator>().enabled = true;
            rocketTop.GetComponent<Animator>().enabled = true;
        }
    }
    /// <summary>
    /// dir picks the flight: "1" up, "2" right, "3" down, "4" left, each 15 world units from the
    /// top's current position at z -5; any other value leaves the target at the world origin.
    /// </summary>
    public void triggerRocket(string dir, string totalCount, string candyNo)
    {
        // The departing top is held in a local so the tween and its callback keep it after the
        // field is cleared.
        Transform rocketTopObj = rocketTop;
        rocketTop = null;

        Vector3 targetPos = Vector3.zero;
        if(dir == "1")
        {
            targetPos = new Vector3(rocketTopObj.position.x, rocketTopObj.position.y + 15f, -5f); 
        }
        else if (dir == "2")
        {
            targetPos = new Vector3(rocketTopObj.position.x+15f, rocketTopObj.position.y, -5f);
        }
        else if (dir == "3")
        {
            targetPos = new Vector3(rocketTopObj.position.x, rocketTopObj.position.y - 15f, -5f);
        }
        else if (dir == "4")
        {
            targetPos = new Vector3(rocketTopObj.position.x - 15f, rocketTopObj.position.y, -5f); 
        }
        // Reparenting keeps the top's world x and y but detaches it, so it no longer follows this
        // rocket and transform.Find("RocketTop") no longer returns it.
        rocketTopObj.SetParent(transform.parent);
        rocketTopObj.transform.localPosition = new Vector3(rocketTopObj.transform.localPosition.x, rocketTopObj.transform.localPosition.y,-5f);
        // The flight takes 1.5 seconds at constant speed and the object is destroyed 1 second
        // after arrival, 2.5 seconds after launch.
        rocketTopObj.DOMove(targetPos, 1.5f).SetEase(Ease.Linear).OnComplete(
            () =>
            {
                Destroy(rocketTopObj.gameObject, 1f);
            });
        StartCoroutine(resetRocket(totalCount, candyNo));
    }

    IEnumerator resetRocket(string totalCount, string candyNo)
    {
        // After 0.3 seconds, while the old top is still flying, a new top is loaded from
        // GamePlay/color_rocket_top_ plus candyNo, for example candyNo "2" loads
        // GamePlay/color_rocket_top_2.
        yield return new WaitForSeconds(0.3f);
        GameObject rocket = (GameObject)Instantiate(Resources.Load("GamePlay/color_rocket_top_"+candyNo));
        // Renamed from its "(Clone)" name so rocketProcess finds it as RocketTop.
        rocket.name = "RocketTop";
        rocket.transform.SetParent(transform, false);
        rocket.transform.localScale = new Vector3(1f, 1f, 1f);
        // Snaps straight to the remaining count, since the new top has no earlier stage to tween
        // from.
        rocketProcess(totalCount, true);
    }
}
