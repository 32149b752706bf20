/*
 * Holds a static instance slot, a StoreKit product list, identifier strings and a purchase flag.
 */
using UnityEngine;
using Prime31;
using System.Collections.Generic;


public class SKManager : MonoBehaviourGUI {

	public static SKManager Instance;
	public List<StoreKitProduct> _products;
	private string[] productIdentifiers;

	bool canPurchase = false;
}
