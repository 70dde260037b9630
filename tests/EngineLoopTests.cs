/*
 * Checks that a blink image flips its image about every half second while active, and stops
 * flipping once its holder is deactivated.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EngineLoopTests : GameTest
{
	[Fact]
	public void BlinkImageTogglesItsImageEveryHalfSecondUntilDisabled()
	{
		GameObject holder = new GameObject("Blink");
		holder.SetActive(false);
		BlinkImage blink = holder.AddComponent<BlinkImage>();
		blink.imgBlink = holder.GetComponent<Image>();
		holder.SetActive(true);

		// At 0.45 seconds the first toggle has not come yet; by 0.55 seconds it has.
		EngineLoop.RunSeconds(0.45f);
		Assert.True(blink.imgBlink.enabled);
		EngineLoop.RunSeconds(0.1f);
		Assert.False(blink.imgBlink.enabled);
		EngineLoop.RunSeconds(0.5f);
		Assert.True(blink.imgBlink.enabled);

		holder.SetActive(false);
		EngineLoop.RunSeconds(2f);
		Assert.True(blink.imgBlink.enabled);
	}
}
