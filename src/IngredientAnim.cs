/*
 * Gives an ingredient idle effects. A repeating call fires the animator's "LeftRightMove" trigger
 * at random intervals unless GamePlay is collecting ingredients. A self-restarting coroutine
 * briefly shows a shine particle whenever the animator is not in the "leftRightMove" state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IngredientAnim : MonoBehaviour
{
	[SerializeField]
	private Animator Anim;
	[SerializeField]
	private GameObject shineParticle;

	void OnEnable ()
	{
		var a = Random.Range (5f, 11f);
		var b = Random.Range (5f, 11f);
		// Delay and period are each drawn from 5 to 11 seconds. The IsInvoking guard stops a
		// re-enable from scheduling a second repeat.
		if (!IsInvoking ("LeftRightMove")) {
			InvokeRepeating ("LeftRightMove", a, b);
		}
		StartCoroutine (RunShineParticle ());
	}

	public void LeftRightMove ()
	{
		if (!GamePlay.instance.ingCollecting) {
			Anim.SetTrigger ("LeftRightMove");
		}
	}

	IEnumerator RunShineParticle ()
	{
		// While the sway state plays, this checks again every 0.5 seconds. Otherwise it waits 3–5
		// seconds, rechecks, and shows the shine for 1.5 seconds.
		if (!Anim.GetCurrentAnimatorStateInfo (0).IsName ("leftRightMove")) {
			yield return new WaitForSeconds (Random.Range (3f, 5f));
			if (!Anim.GetCurrentAnimatorStateInfo (0).IsName ("leftRightMove")) {
				shineParticle.SetActive (true);
				yield return new WaitForSeconds (1.5f);
				shineParticle.SetActive (false);
			} else {
				yield return new WaitForSeconds (0.5f);
			}
			StartCoroutine (RunShineParticle ());
		} else {
			yield return new WaitForSeconds (0.5f);
			StartCoroutine (RunShineParticle ());
		}
	}

	public void ArrowParticleStart ()
	{
		var go = ParticleSpawner.ParticlePool.Spawn ("ingredient_arrow");
		// The pooled arrow particle is placed at this position, 1.5 units lower on z.
		go.position = new Vector3 (transform.position.x, transform.position.y, transform.position.z - 1.5f);
	}
}
