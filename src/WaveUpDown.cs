/*
 * Bobs the object 0.2 units down and back up, 2 s each way, forever.
 */
using UnityEngine;
using DG.Tweening;

public class WaveUpDown : MonoBehaviour {
    // Use this for initialization
    void Start ()
    {
        transform.DOMoveY(transform.position.y - 0.2f, 2f).SetLoops(-1, LoopType.Yoyo);
    }	
}
