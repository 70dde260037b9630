/*
 * Drives a box flash on its sprite through the engine loop, checking its alpha mid-fade, its delay
 * once past it, and its final transparency.
 */
using UnityEngine;
using Xunit;

public class EffectTests : GameTest
{
	[Fact]
	public void BoxFlashFadesInOverItsDelayThenOutAndResetsTheDelay()
	{
		GameObject box = new GameObject("Box");
		tk2dSprite sprite = box.AddComponent<tk2dSprite>();
		OnBoxFlashEffect flash = box.AddComponent<OnBoxFlashEffect>();
		flash.Delay = 0.5f;

		flash.StartAnimation();
		EngineLoop.RunSeconds(0.25f);
		Assert.InRange(sprite.color.a, 0.1f, 0.9f);
		// 0.25 plus 0.26 seconds passes the 0.5 second delay.
		EngineLoop.RunSeconds(0.26f);
		Assert.Equal(0.3f, flash.Delay);
		EngineLoop.RunSeconds(0.6f);
		Assert.Equal(0f, sprite.color.a);
	}
}
