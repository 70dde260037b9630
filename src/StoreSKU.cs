/*
 * Holds the product id and consumable flag that a buy button passes to the purchase code.
 */
using UnityEngine;

public class StoreSKU : MonoBehaviour {

	public string sku;
	public bool isConsumable;

}
