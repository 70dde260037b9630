/*
 * Deactivates its GameObject Delay seconds after each enable. Stopping the coroutine first means
 * that re-enabling it, as from a pool, restarts the full wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DisableObject : MonoBehaviour
{
    public float Delay;

    private void OnEnable()
    {
        StopCoroutine("DisableThis");
        StartCoroutine("DisableThis");
    }

    private IEnumerator DisableThis()
    {
        if (this.transform != null && this.transform.gameObject != null)
        {
            yield return new WaitForSeconds(Delay);
            this.gameObject.SetActive(false);
        }
    }
}
