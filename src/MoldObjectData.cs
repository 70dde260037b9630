/*
 * Fills up to six gum slots with sprites chosen from string ids, and launches single gums out of
 * the mold. setMoldObjectData is called first to fix which slots are visible and what they show.
 * disablePie later picks one slot by its 1-based id and hands its transform to a coroutine. The
 * coroutine detaches the gum, flings it with physics and a scale pulse, replays the matching
 * release flash under root, and destroys the gum two seconds later. root is shared by both steps,
 * as the Animator holder and as the parent of the flash objects.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class MoldObjectData : MonoBehaviour 
{
	public Sprite image1, image2, image3, image4, image5, image6;
	public SpriteRenderer gum1, gum2, gum3, gum4, gum5, gum6;
    public Transform root;

    /// <summary>
    /// An id outside 1–6 leaves gumToDestroy null, so nothing happens; when last is true the drop
    /// animation and the half-second wait are both skipped.
    /// </summary>
    public void disablePie(int id, bool last=false)
    {
        SpriteRenderer gumToDestroy = null;

        if (id == 1)
        {
            gumToDestroy = gum1;
		}
        else if (id == 2)
        {
            gumToDestroy = gum2;
        }
        else if (id == 3)
        {
            gumToDestroy = gum3;
          }
        else if (id == 4)
        {
            gumToDestroy = gum4;
          }
        else if (id == 5)
        {
            gumToDestroy = gum5;
          }
        else if (id == 6)
        {
            gumToDestroy = gum6;
        }

        if (gumToDestroy != null)
        {
            if(!last){
                root.GetComponent<Animator>().SetTrigger("drop"); 
            }
            StartCoroutine(gumBallFallDown(gumToDestroy.transform,id,last));
        }

    }

    IEnumerator gumBallFallDown(Transform gum, int id, bool last=false)  
    {  
        
        // Reparenting to the grandparent lets the gum move on its own instead of following the
        // mold's animated hierarchy.
        gum.parent = transform.parent.parent;
        
        if(!last){
            yield return new WaitForSeconds(0.5f);
        }
        
        // A z of -5 keeps the flying gum in front, and the disabled collider stops it from hitting
        // anything on its way out.
        gum.transform.position = new Vector3(gum.transform.position.x, gum.transform.position.y, -5f);
        gum.GetComponent<CircleCollider2D>().enabled = false;

        float xForce = 0f;

        // Horizontal push is 0.05–0.1 to either side and vertical is 0.8–1, both scaled by 300, so
        // a launch is roughly ±15–30 sideways and 240–300 up.
        if(Random.Range(0, 2) == 0){
            xForce = Random.Range(-0.1f, -0.05f);
        }else{
            xForce = Random.Range(0.05f, 0.1f);
        }

        gum.GetComponent<Rigidbody2D>().AddForce(new Vector2(xForce, Random.Range(0.8f, 1f)) * 300f);
               
        // The pulse grows to 1.5 over 0.5s, then shrinks back to 1 after a 0.3s pause over 0.7s,
        // ending at 1.5s, before the 2s destroy.
        gum.DOScale(new Vector3(1.5f, 1.5f, gum.localScale.z), 0.5f).SetEase(Ease.Linear).OnComplete(() => {
            gum.DOScale(new Vector3(1f, 1f, gum.localScale.z), 0.7f).SetDelay(0.3f).SetEase(Ease.Linear);
        });

        Transform flash = root.Find("gumball_release_" + id);
        // Turning the flash off and then on restarts it even if it is still active from an earlier
        // release.
        flash.gameObject.SetActive(false);
        flash.gameObject.SetActive(true);

        yield return new WaitForSeconds(2f);

        Destroy(gum.gameObject);
    }

    public void setMoldObjectData(List<string> objectData)
    {
        // Trimming with RemoveAt changes the caller's list as well; entries past the sixth are
        // dropped.
        if(objectData.Count > 6){
            for(int i = objectData.Count - 1; i >= 6; i--){
                objectData.RemoveAt(i);
            }
        }
        // Slots past the data count are hidden, not destroyed. For example, 4 entries hide gum5
        // and gum6.
        if(objectData.Count < 6){
            for(int i = objectData.Count+1; i <= 6; i++){
                if(i == 1){
                    gum1.gameObject.SetActive(false);
                }else if(i == 2){
                    gum2.gameObject.SetActive(false);
                }else if(i == 3){
                    gum3.gameObject.SetActive(false);
                }else if(i == 4){
                    gum4.gameObject.SetActive(false);
                }else if(i == 5){
                    gum5.gameObject.SetActive(false);
                }else if(i == 6){
                    gum6.gameObject.SetActive(false);
                }
            }
        }       
        
        for(int i = 0; i < objectData.Count; i ++){
            string id = objectData[i];
            Sprite sprite = null;
            // An id other than "1"–"6" leaves sprite null, which clears that slot's sprite.
            if(id == "1"){
                sprite = image1;
            } else if(id == "2"){
                sprite = image2;
            } else if(id == "3"){
                sprite = image3;
            } else if(id == "4"){
                sprite = image4;
            } else if(id == "5"){
                sprite = image5;
            } else if(id == "6"){
                sprite = image6;
            }

            if(i == 0){
                gum1.sprite = sprite;
            }else if(i == 1){
                gum2.sprite = sprite;
            }else if(i == 2){
                gum3.sprite = sprite;
            }else if(i == 3){
                gum4.sprite = sprite;
            }else if(i == 4){
                gum5.sprite = sprite;
            }else if(i == 5){
                gum6.sprite = sprite;
            }
        }
    }
}
