// Stand-in for the Unibill billing service: it reads the coin products from the inventory file
// that ships with the game and reports ready; no payment can be made here, so every purchase
// fails unpaid. Only a test's own call to CompletePurchase completes one.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

public enum UnibillState { SUCCESS, SUCCESS_WITH_ERRORS, CRITICAL_ERROR }

public class PurchasableItem
{
	public string Id { get; private set; }

	public PurchasableItem(string id) { Id = id; }
}

public static class Unibiller
{
	public static string InventoryPath = Path.Combine(AppContext.BaseDirectory, "data", "unibillInventory.json");
	public static event Action<UnibillState> onBillerReady;
	public static event Action<PurchasableItem> onPurchaseComplete;
	public static event Action<PurchasableItem> onPurchaseFailed;
	public static event Action<PurchasableItem> onPurchaseCancelled;

	public static PurchasableItem[] AllPurchasableItems { get; private set; } = new PurchasableItem[0];

	public static void Initialise()
	{
		List<PurchasableItem> items = new List<PurchasableItem>();
		using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(InventoryPath)))
			foreach (JsonElement item in doc.RootElement.GetProperty("items").EnumerateArray())
				items.Add(new PurchasableItem(item.GetProperty("id").GetString()));
		AllPurchasableItems = items.ToArray();
		onBillerReady?.Invoke(UnibillState.SUCCESS);
	}

	public static void initiatePurchase(PurchasableItem item, string developerPayload)
	{
		Engine.Print("billing " + item.Id + " unpaid");
		onPurchaseFailed?.Invoke(item);
	}

	/// <summary>For tests only: the store's answer for a purchase that was paid.</summary>
	public static void CompletePurchase(PurchasableItem item)
	{
		onPurchaseComplete?.Invoke(item);
	}
}
