using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The star-tournament token made when the level earns a new star: it appears on the star just lit
/// and flies up off the screen, to the tournament, where it counts as one star.
/// </summary>
public class StarTournament_Gameplay : MonoBehaviour
{
	// The star of the star bar that was just earned; set by GamePlay when it makes the token.
	public Transform gameplayStar;

	IEnumerator Start()
	{
		if (gameplayStar != null)
		{
			transform.position = new Vector3(gameplayStar.position.x, gameplayStar.position.y, transform.position.z);
		}
		transform.localScale = Vector3.zero;
		transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
		yield return new WaitForSeconds(0.6f);
		transform.DOMoveY(transform.position.y + 6f, 0.7f).SetEase(Ease.InSine);
		yield return new WaitForSeconds(0.7f);
		Singleton<StarTournamentController>.Instance.IncreamentTournamentScore(1);
		Destroy(gameObject);
	}
}
