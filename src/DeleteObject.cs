/*
 * Destroys its GameObject Delay seconds after Start runs; Start is a coroutine, so the wait needs
 * no Update.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DeleteObject : MonoBehaviour
{
    public float Delay;

    private IEnumerator Start()
    {
        yield return new WaitForSeconds(Delay);
        Destroy(this.gameObject);
    }
    
}
