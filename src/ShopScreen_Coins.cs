using UnityEngine;

/// <summary>
/// The old-style coin shop screen. Only the name of the screen it was opened from is used, set by
/// StackManager.OpenCoinShopScreen_old.
/// </summary>
public class ShopScreen_Coins : MonoBehaviour
{
	public static string lastScreen = string.Empty;
}
