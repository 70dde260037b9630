/*
 * Moves a hand sprite, the child named "hand", to show taps and swipes on board cells, switching
 * between handDownSprite and handUpSprite at timed coroutine steps. HandAnim taps over one
 * transform and restarts itself while count is below 6, otherwise destroying this object. Both
 * HandAnimWithList overloads fade the hand in over the first cell, move it, pulse the candy in
 * each later cell and restart themselves. They stop once MatchIndicator has a
 * BlackBgHelpMatchHint, which they then destroy. RemoveHandAnim destroys the object after a given
 * delay, and Awake keeps only the first instance.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;

public class handParentAnim : MonoBehaviour {

	public Sprite handDownSprite;
	public Sprite handUpSprite;
	public static handParentAnim instance;
	/// <summary>
	/// HandAnim compares this against 6 to decide between another cycle and self-destruction.
	/// </summary>
	int count = 0;
	GameObject hand;

	void Awake()
	{
		if (instance == null)
		{
			//if not, set instance to this
			instance = this;
		}
		//If instance already exists and it's not this:
		else 
		{
			//Then destroy this. This enforces our singleton pattern.
			Destroy(gameObject);
			return;
		}

	}
	public IEnumerator HandAnim(Transform bm)
	{
		hand = transform.Find ("hand").gameObject;
		// With a "handParentTapHint" child, bm's position is applied in world space; otherwise the
		// same x and y are used as a local position, always at z -7.
		if(bm.Find("handParentTapHint") != null)
			transform.position = new Vector3 (bm.position.x, bm.position.y, -7);
		else
			transform.localPosition = new Vector3 (bm.position.x, bm.position.y, -7);
		hand.SetActive (true);
		// One cycle is 0.2 s shown, 0.4 s pressed, 0.3 s released and 0.8 s hidden, which is 1.7 s
		// per tap.
		yield return new WaitForSeconds (.2f);
		hand.GetComponent<SpriteRenderer> ().sprite = handDownSprite;
		yield return new WaitForSeconds (.2f);
		yield return new WaitForSeconds (.2f);
		hand.GetComponent<SpriteRenderer> ().sprite = handUpSprite;
		yield return new WaitForSeconds (.3f);
		hand.SetActive (false);
		yield return new WaitForSeconds (.8f);
		
		// Each cycle starts a fresh coroutine and lets the current one finish, instead of looping
		// inside it.
		if (this.gameObject != null && count<6) {
			StartCoroutine(HandAnim(bm));
		} else {
			Destroy (this.gameObject);
		}

	}



	public IEnumerator HandAnimWithList(List<BlockManager> blockViewlist, BlockManager BM)
	{
		hand = transform.Find ("hand").gameObject;
		hand.SetActive (true);
		
		if (hand != null && blockViewlist.Count > 0 && blockViewlist [0]._Candy != null) {
			hand.gameObject.SetActive (true);
			// The hand goes 0.3 right and 0.3 down from the first cell so the fingertip sits on
			// it, and the next line then zeroes its local z.
			hand.transform.position =  new Vector3 (blockViewlist[0]._Block.transform.position.x+.3f, blockViewlist[0]._Block.transform.position.y-.3f, 0);
			hand.transform.localPosition = new Vector3(hand.transform.localPosition.x,hand.transform.localPosition.y,0);
			hand.FadeInAlpha(.2f,1f );
		}

		float delayTime = .15f;
		// 1 delay initial
		yield return new WaitForSeconds (delayTime);
		if (hand != null) {
			hand.GetComponent<SpriteRenderer> ().sprite = handDownSprite;
			// After 0.3 s pressed, the hand slides to BM's cell in 0.3 s, releases for 0.5 s and
			// presses again.
			yield return new WaitForSeconds (.3f);
			//moving swap
			if(blockViewlist!=null && hand != null)	
				hand.transform.DOMove (new Vector3 (BM._Block.position.x+.3f, BM._Block.position.y-.3f, 0), .3f);
			yield return new WaitForSeconds (.3f);
			if (hand != null) {
				hand.GetComponent<SpriteRenderer> ().sprite = handUpSprite;
			}
			yield return new WaitForSeconds (.5f);
			hand.GetComponent<SpriteRenderer> ().sprite = handDownSprite;
			yield return new WaitForSeconds (delayTime);

			// loop
			for(int i=1; i < blockViewlist.Count; i++)
			{
				// Every step targets BM's cell again while the candy at blockViewlist[i] pulses:
				// it grows to 1.2 in 0.15 s and shrinks back after a 0.15 s delay. With three
				// cells that makes two steps, or 0.3 s.
				if(blockViewlist[i]._Candy !=null && hand != null)
					hand.transform.DOMove(new Vector3 (BM._Block.position.x+.3f, BM._Block.position.y-.3f, 0), delayTime);
				yield return new WaitForSeconds(delayTime);
				if(blockViewlist[i]._Candy !=null)
				{
					blockViewlist[i]._Candy.transform.DOScale(Vector3.one*1.2f, delayTime);
					blockViewlist[i]._Candy.transform.DOScale(Vector3.one, delayTime).SetDelay(delayTime);
				}

			}

			// last delay
			if (hand != null) {
				hand.GetComponent<SpriteRenderer> ().sprite = handUpSprite;
			}
			yield return new WaitForSeconds (.35f);
			
			if(hand!=null)
				hand.gameObject.FadeOutAlpha(.3f, 0f);
			

			// last delay before calling next
			yield return new WaitForSeconds(.5f);
			if(MatchIndicator.instance != null && MatchIndicator.instance.BlackBgHelpMatchHint != null)
			{
				// Clearing hand here is what stops the restart below once a match hint exists.
				hand = null;
				Destroy(MatchIndicator.instance.BlackBgHelpMatchHint);
			}
				
			

			if (hand != null) {
				StartCoroutine(HandAnimWithList(blockViewlist, BM));
			} 
		}
	}

	public IEnumerator HandAnimWithList(List<BlockManager> blockViewlist)
	{
		hand = transform.Find ("hand").gameObject;
		hand.SetActive (true);

		if (hand != null && blockViewlist.Count > 0 && blockViewlist [0]._Candy != null) {
			hand.gameObject.SetActive (true);
			hand.transform.position =  new Vector3 (blockViewlist[0]._Block.transform.position.x+.3f, blockViewlist[0]._Block.transform.position.y-.3f, 0);
			hand.transform.localPosition = new Vector3(hand.transform.localPosition.x,hand.transform.localPosition.y,0);
			hand.FadeInAlpha(.2f,1f );
		}
		
		float delayTime = .15f;
		// 1 delay initial
		yield return new WaitForSeconds (delayTime);
		if (hand != null) {
			hand.GetComponent<SpriteRenderer> ().sprite = handDownSprite;
			yield return new WaitForSeconds (delayTime);
			// loop
			for(int i=1; i < blockViewlist.Count; i++)
			{
				// Unlike the other overload, the hand follows each cell in turn, 0.15 s per step.
				if(blockViewlist[i]._Candy !=null && hand != null)
					hand.transform.DOMove(new Vector3 (blockViewlist[i]._Block.position.x+.3f, blockViewlist[i]._Block.position.y-.3f, 0), delayTime);
				yield return new WaitForSeconds(delayTime);
				if(blockViewlist[i]._Candy !=null)
				{
					blockViewlist[i]._Candy.transform.DOScale(Vector3.one*1.2f, delayTime);
					blockViewlist[i]._Candy.transform.DOScale(Vector3.one, delayTime).SetDelay(delayTime);
				}
				
			}
			
			// last delay
			if (hand != null) {
				hand.GetComponent<SpriteRenderer> ().sprite = handUpSprite;
			}
			yield return new WaitForSeconds (.35f);
			if(hand!=null)
				hand.gameObject.FadeOutAlpha(.3f, 0f);
			// last delay before calling next
			yield return new WaitForSeconds(.5f);
			if(MatchIndicator.instance != null && MatchIndicator.instance.BlackBgHelpMatchHint != null)
			{
				hand = null;
				Destroy(MatchIndicator.instance.BlackBgHelpMatchHint);
			}
			
			
			if (hand != null) {
				StartCoroutine("HandAnimWithList",blockViewlist);
			} 
		}
	}


	/// <summary>
	/// Waits afterTime seconds and then destroys the hand object along with any coroutines still
	/// running on it.
	/// </summary>
	public IEnumerator RemoveHandAnim(float afterTime)
	{
		yield return new WaitForSeconds (afterTime);
		Destroy (this.gameObject);
	}
}
