/*
 * Shows up to four stacked colour layers, each drawn with a sprite that depends on both its colour
 * id and its slot position. setMultiColorObjectData trims the list, destroys unused slots and
 * assigns sprites through setSpriteToIndex. removeColorLiquid later removes one layer. It does
 * this by shifting the colours of the higher slots down by one, then destroying the topmost
 * remaining slot. Destroyed slots compare equal to null in Unity, and the removal logic reads that
 * null as "slot gone".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MultiColorObjectData : MonoBehaviour
{
    public Sprite image1_1, image1_2, image1_3, image1_4;
    public Sprite image2_1, image2_2, image2_3, image2_4;
    public Sprite image3_1, image3_2, image3_3, image3_4;
    public Sprite image4_1, image4_2, image4_3, image4_4;
	public Sprite image5_1, image5_2, image5_3, image5_4;
	public Sprite image6_1, image6_2, image6_3, image6_4;

	public SpriteRenderer gum1, gum2, gum3, gum4;
    
    public void removeColorLiquid(int id, bool last, string color)
    {
        StartCoroutine(removeAfterDelay(id, last, color));
    }

    /// <summary>
    /// The splash is spawned one unit nearer the camera than the removed slot, and the shift
    /// happens 0.2s later.
    /// </summary>
    IEnumerator removeAfterDelay(int id, bool last, string color){
        SpriteRenderer gumToDestroy = null;

        if (id == 1) {
			gumToDestroy = gum1;
		} else if (id == 2) {
			gumToDestroy = gum2;
		} else if (id == 3) {
			gumToDestroy = gum3;
		} else if (id == 4) {
			gumToDestroy = gum4;
		}

        var colorSplash = ParticleSpawner.ParticlePool.Spawn("color bubble_" + color);
        colorSplash.transform.position = new Vector3(gumToDestroy.transform.position.x, gumToDestroy.transform.position.y, gumToDestroy.transform.position.z - 1);

        yield return new WaitForSeconds(0.2f);

        // Each higher slot's colour is read from the first character of its sprite name and
        // redrawn with the lower slot's position sprite. For example, with colours 3,1,5,2,
        // removing id 2 gives gum2 the colour 5 sprite and gum3 the colour 2 sprite, then destroys
        // gum4.
        if(id == 1){
            if(gum2 != null){
                setSpriteToIndex(gum2.sprite.name.Substring(0,1), 0);
                if(gum3 != null){
                    setSpriteToIndex(gum3.sprite.name.Substring(0,1), 1);
                    if(gum4 != null){
                        setSpriteToIndex(gum4.sprite.name.Substring(0,1), 2);
                        Destroy(gum4.gameObject);
                    }else{
                        Destroy(gum3.gameObject);
                    }
                }else{
                    Destroy(gum2.gameObject);
                }
            }else{
                // With no higher slot present, the removed slot is itself the last one and is
                // destroyed directly.
                Destroy(gum1.gameObject);
            }
        }else if(id == 2){
            if(gum3 != null){
                setSpriteToIndex(gum3.sprite.name.Substring(0,1), 1);
                if(gum4 != null){
                    setSpriteToIndex(gum4.sprite.name.Substring(0,1), 2);
                    Destroy(gum4.gameObject);
                }else{
                    Destroy(gum3.gameObject);
                }
            }else{
                Destroy(gum2.gameObject);
            }
        }else if(id == 3){
            if(gum4 != null){
                setSpriteToIndex(gum4.sprite.name.Substring(0,1), 2);
                Destroy(gum4.gameObject);
            }else{
                Destroy(gum3.gameObject);
            }
        }else if(id == 4){
            Destroy(gum4.gameObject);
        }
    }

    public void setMultiColorObjectData(List<string> objectData)
    {        
        // RemoveAt mutates the caller's list, dropping entries beyond the fourth.
        if(objectData.Count > 4){
            for(int i = objectData.Count - 1; i >= 4; i--){
                objectData.RemoveAt(i);
            }
        }
        // Unused slots are destroyed rather than hidden, so the null checks in removeAfterDelay
        // treat them as absent. For example, 2 entries destroy gum3 and gum4.
        if(objectData.Count < 4){
            for(int i = objectData.Count+1; i <= 4; i++){
                if(i == 1){
                    Destroy(gum1.gameObject);
                }else if(i == 2){
                    Destroy(gum2.gameObject);
                }else if(i == 3){
                    Destroy(gum3.gameObject);
                }else if(i == 4){
                    Destroy(gum4.gameObject);
                }
            }
        }    
        
        for(int i = 0; i < objectData.Count; i ++){
            string id = objectData[i];
            setSpriteToIndex(id, i);
        }
    }

    /// <summary>
    /// Each colour has a separate sprite per slot index 0–3. An unknown id, or an index outside
    /// 0–3, yields null, and that null is assigned only when index is 0–3.
    /// </summary>
    private void setSpriteToIndex(string spriteId, int index){
        Sprite sprite = null;

        if(spriteId == "1" && index == 0){
            sprite = image1_1;
        } else if(spriteId == "1" && index == 1){
            sprite = image1_2;
        } else if(spriteId == "1" && index == 2){
            sprite = image1_3;
        } else if(spriteId == "1" && index == 3){
            sprite = image1_4;
        } else if(spriteId == "2" && index == 0){
            sprite = image2_1;
        } else if(spriteId == "2" && index == 1){
            sprite = image2_2;
        } else if(spriteId == "2" && index == 2){
            sprite = image2_3;
        } else if(spriteId == "2" && index == 3){
            sprite = image2_4;
        } else if(spriteId == "3" && index == 0){
            sprite = image3_1;
        } else if(spriteId == "3" && index == 1){
            sprite = image3_2;
        } else if(spriteId == "3" && index == 2){
            sprite = image3_3;
        } else if(spriteId == "3" && index == 3){
            sprite = image3_4;
        } else if(spriteId == "4" && index == 0){
            sprite = image4_1;
        } else if(spriteId == "4" && index == 1){
            sprite = image4_2;
        } else if(spriteId == "4" && index == 2){
            sprite = image4_3;
        } else if(spriteId == "4" && index == 3){
            sprite = image4_4;
        } else if(spriteId == "5" && index == 0){
            sprite = image5_1;
        } else if(spriteId == "5" && index == 1){
            sprite = image5_2;
        } else if(spriteId == "5" && index == 2){
            sprite = image5_3;
        } else if(spriteId == "5" && index == 3){
            sprite = image5_4;
        } else if(spriteId == "6" && index == 0){
            sprite = image6_1;
        } else if(spriteId == "6" && index == 1){
            sprite = image6_2;
        } else if(spriteId == "6" && index == 2){
            sprite = image6_3;
        } else if(spriteId == "6" && index == 3){
            sprite = image6_4;
        }

        if(index == 0){
            gum1.sprite = sprite;
        }else if(index == 1){
            gum2.sprite = sprite;
        }else if(index == 2){
            gum3.sprite = sprite;
        }else if(index == 3){
            gum4.sprite = sprite;
        }
    }
}
