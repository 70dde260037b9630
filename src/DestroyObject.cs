/*
 * Each time the object is enabled, restarts a timer. After Delay seconds it either passes the
 * object to ParticleSpawner.ParticlePool and reparents it under PartiplePoolRoot, or destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class DestroyObject : MonoBehaviour
{
    public float Delay;
    public bool despawn = true;

    private void OnEnable()
    {
        StopCoroutine("DespawnObject");
        StartCoroutine("DespawnObject");
    }

    private IEnumerator DespawnObject()
    {        
       if (this.transform != null && this.transform.gameObject != null)
       {
            yield return new WaitForSeconds(Delay);
            if (despawn)
            {
                ParticleSpawner.ParticlePool.Despawn( this.transform, Delay);
                this.transform.SetParent(ParticleSpawner.PartiplePoolRoot);
            
            }
            else
            {
                // Second wait: on this branch the object is destroyed after twice Delay, so 3 s
                // for a Delay of 1.5.
                yield return new WaitForSeconds(Delay);
                Destroy(this.gameObject);
            }
        }
    }

}
