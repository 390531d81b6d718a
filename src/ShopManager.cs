/*
 * Handles in-app purchases of coin packs. Start registers this instance in StaticData and
 * subscribes to the billing events before initialising billing. Each Buy method shows the
 * processing overlay and starts a purchase by catalogue position. A completed purchase hides the
 * overlay, closes the shop and credits coins according to the item id.
 */
using UnityEngine;

public class ShopManager : MonoBehaviour 
{
	public GameObject shop;
	public GameObject processing;

	void Start()
	{
		StaticData.shopManager = this;
		Initialise ();
	}

	public void Initialise()
	{
		// The handlers are subscribed before Initialise runs, so they are already in place for any
		// events it raises.
		Unibiller.onBillerReady += onInitialised;
		Unibiller.onPurchaseComplete += onPurchaseComplete;
		Unibiller.onPurchaseFailed += onPurchaseFailed;
		// Cancellation reuses the failure handler, since both cases only need to hide the
		// processing overlay.
		Unibiller.onPurchaseCancelled += onPurchaseFailed;
		Unibiller.Initialise ();
	}

	void onInitialised(UnibillState result)
	{
		
	}

	void onPurchaseFailed(PurchasableItem item)
	{
		processing.SetActive (false);
	}

	void onPurchaseComplete(PurchasableItem item)
	{
		processing.SetActive (false);
		CloseStore ();

		// An id other than coins1 to coins5 still hides the overlay and closes the shop, but
		// credits no coins.
		if (item.Id == "coins1") 
		{
			StaticData.coinsManager.AddCoins (StaticData.user, 25);
		} 
		else if (item.Id == "coins2") 
		{
			StaticData.coinsManager.AddCoins (StaticData.user, 100);
		} 
		else if (item.Id == "coins3") 
		{
			StaticData.coinsManager.AddCoins (StaticData.user, 250);
		} 
		else if (item.Id == "coins4") 
		{
			StaticData.coinsManager.AddCoins (StaticData.user, 500);
		} 
		else if (item.Id == "coins5") 
		{
			StaticData.coinsManager.AddCoins (StaticData.user, 1000);
		}
	}

	public void OpenStore()
	{
		shop.SetActive (true);
	}

	public void CloseStore()
	{
		shop.SetActive (false);
	}

	void Buy1()
	{
		processing.SetActive (true);
		// The item is picked by its position in the billing catalogue, so Buy1 to Buy5 rely on
		// that order and not on the ids checked in onPurchaseComplete.
		Unibiller.initiatePurchase (Unibiller.AllPurchasableItems [0], string.Empty);
	}

	void Buy2()
	{
		processing.SetActive (true);
		Unibiller.initiatePurchase (Unibiller.AllPurchasableItems [1], string.Empty);
	}

	void Buy3()
	{
		processing.SetActive (true);
		Unibiller.initiatePurchase (Unibiller.AllPurchasableItems [2], string.Empty);
	}

	void Buy4()
	{
		processing.SetActive (true);
		Unibiller.initiatePurchase (Unibiller.AllPurchasableItems [3], string.Empty);
	}

	void Buy5()
	{
		processing.SetActive (true);
		Unibiller.initiatePurchase (Unibiller.AllPurchasableItems [4], string.Empty);
	}
}
