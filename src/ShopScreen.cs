using UnityEngine;

/// <summary>
/// The coin shop screen of the earlier layout. Only the name of the screen the shop was opened
/// from is still used: StackManager sets it on opening, and NewShopScreen reads it to return
/// there and clears it on closing.
/// </summary>
public class ShopScreen : MonoBehaviour
{
	public static string lastScreen = string.Empty;
}
