/*
 * Exposes one scene-wide bank of inspector-assigned audio clips through a static accessor. Awake
 * registers the component as soon as it loads. Until then, or after the registered bank is
 * destroyed, the accessor falls back to searching the scene. Callers read the public clip fields
 * through that accessor.
 */
using UnityEngine;

/// <summary>
/// The gameplay sound bank: the clips the board plays through GamePlay.PlayClip, set on the
/// gameplay screen, and the background tracks the level picks from by episode. The clips play on
/// its AudioSource.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class GamePlaySounds : MonoBehaviour
{
	/// <summary>
	/// Shared by Awake and the getter. Awake overwrites it without checking, so when two banks
	/// exist the one whose Awake runs last is the one returned.
	/// </summary>
	private static GamePlaySounds _instance;

	public static GamePlaySounds instance
	{
		get
		{
			// Unity's overloaded equality makes a destroyed component compare equal to null, so a
			// bank destroyed with its scene is replaced on the next read rather than returned
			// stale.
			if (_instance == null)
			{
				// FindObjectOfType searches only active objects and returns null when none is
				// found. In that case the getter yields null and repeats the scene-wide search on
				// every later read until a bank appears.
				_instance = Object.FindObjectOfType<GamePlaySounds>();
			}
			return _instance;
		}
	}

	// Background tracks; the level takes one of the first three by its episode.
	public AudioClip[] GameplayBgSounds = new AudioClip[3];

	/// <summary>
	/// Each clip stays null unless assigned in the inspector, and nothing here checks for that, so
	/// a missing assignment reaches the code that plays it.
	/// </summary>
	public AudioClip Bee_trail;
	public AudioClip BirdPlasticBoxBreak;
	public AudioClip Boost_Power_generate;
	public AudioClip ComboBombBombPower;
	public AudioClip ComboRocketBombPower;
	public AudioClip FrozenFruitBreak;
	public AudioClip Fruit_Basket_Bounce;
	public AudioClip GamePlaySetting_Button_sound;
	public AudioClip Gift_box_break;
	public AudioClip Ice_crack_layer_1;
	public AudioClip Ice_crack_layer_2;
	public AudioClip Ice_crack_layer_3;
	public AudioClip Ice_crack_layer_4;
	public AudioClip Ice_crack_layer_5;
	public AudioClip Ice_shaking;
	public AudioClip Last_Grapse_free_sound;
	public AudioClip Last_ICe_layer_brack;
	public AudioClip LidOpenSound;
	public AudioClip Life_Text_increase_Sound;
	public AudioClip MatchClip;
	public AudioClip MatchClipFiveRemain;
	public AudioClip MultiColorStickBreak;
	public AudioClip NormalBombPower;
	public AudioClip NormalBombPowerRemainingMoves;
	public AudioClip ObjectiveCollect;
	public AudioClip PinkWormMakeHurdle;
	public AudioClip Pizza_Dis_Break;
	public AudioClip Power_Display_Sound_2;
	public AudioClip Power_UpSide_Whoosh_Sound_1;
	public AudioClip RainbowPowerGenerate;
	public AudioClip RocketBombPowerGenerate;
	public AudioClip RocketFirePower;
	public AudioClip RocketFirePowerRemainingMoves;
	public AudioClip Satisfaction_Text_Appear;
	public AudioClip Trophy_appear_1;
	public AudioClip bee_free;
	public AudioClip bee_jar_break;
	public AudioClip bigJawBreakerDestroy;
	public AudioClip bigJawBreakerLayerDown;
	public AudioClip bubbleGenerate;
	public AudioClip bubbleHurdle;
	public AudioClip bubbling;
	public AudioClip candyBagLayerBreak1;
	public AudioClip candyBagLayerBreak2;
	public AudioClip candyBagStepDown;
	public AudioClip cloud_spread_Break_sound;
	public AudioClip collectPunch1;
	public AudioClip collectableJellyObject;
	public AudioClip glassFill;
	public AudioClip honeyCombBlastSound;
	public AudioClip honeyCombCandyCollect1;
	public AudioClip honeyCombCandyCollect2;
	public AudioClip honeyCombCandyCollect3;
	public AudioClip honeyCombCandyCollect4;
	public AudioClip honeyCombCandyCollect5;
	public AudioClip ingredientCollect;
	public AudioClip jarGeneratePower;
	public AudioClip jawbreaker_power_breaker;
	public AudioClip juiceSplash;
	public AudioClip licorisemachineBoxBreak;
	public AudioClip licorisemachineFanBreak;
	public AudioClip machineOffSplash;
	public AudioClip minesBlast;
	public AudioClip objPopUpGoDown;
	public AudioClip pinkWormJump;
	public AudioClip pinkWormLaugh;
	public AudioClip pinkWormThrow;
	public AudioClip rainbow_2_blast;
	public AudioClip rainbow_2_start;
	public AudioClip rainbow_blast;
	public AudioClip rainbow_spark;
	public AudioClip rainbow_start;
	public AudioClip remainingMoves_2;
	public AudioClip smallHit1;
	public AudioClip smallHit2;
	public AudioClip smallHit3;
	public AudioClip smallHit4;
	public AudioClip smallHit5;
	public AudioClip smallWormDeath;
	public AudioClip starApear;
	public AudioClip three_layer_jelly_break;
	public AudioClip wireCandyBreak;
	public AudioClip wormDeath;

	/// <summary>
	/// Registering here lets reads from other components' Start run without a search. Reads made
	/// before this Awake still go through the search above.
	/// </summary>
	void Awake()
	{
		_instance = this;
	}
}
