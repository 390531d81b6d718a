/*
 * Runs the store dialog and the client-side copy of what the user owns. OpenStore remembers the
 * clicked StoreLock and shows its name, price and sprite, with a buy button only outside quick
 * match and only when the user has enough coins. The Buy coroutine asks CoinsManager to record the
 * purchase, waits while its request is pending, reloads ownership from the server with
 * ValidadeItems, then refreshes the lock and closes the dialog through Cancel. ValidadeItems fills
 * StaticData's teams, stadiums and specials tables, which VerifyLock and getQuantity read to
 * decide what is unlocked.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;

public class StoreManager : MonoBehaviour
{
	public GameObject storeBox;
	public tk2dSprite teamSprite;
	public tk2dSprite stadiumSprite;
	public tk2dSprite specialSprite;
	public tk2dTextMesh itemName;
	public tk2dTextMesh itemPrice;
	public tk2dTextMesh notAvailableText;

	public GameObject button1;
	public GameObject button2;
	public GameObject mesa;
	public GameObject stadiumLock;
	public GameObject buyButton;

	/// <summary>
	/// Set by OpenStore; Buy acts on this lock, so OpenStore must run before Buy.
	/// </summary>
	private StoreLock lastStoreLock;

	public GameObject processing;

	public List<string> teamsList = new List<string>();
	public List<string> stadiumsList = new List<string>();
	public List<string> specialsList = new List<string>();
	public List<int> specialsQuantities = new List<int>();

	private void Start()
	{
		StaticData.storeManager = this;
	}

	public void Cancel()
	{
		storeBox.SetActive(false);
		button1.SetActive(true);
		button2.SetActive(true);
		processing.SetActive(false);

		// The table and stadium lock that OpenStore hid come back only while the field selection
		// group is showing.
		if(StaticData.roomManager.fieldsGroup.activeSelf) {
			mesa.SetActive(true);
			stadiumLock.SetActive(true);
		}
	}

	public IEnumerator Buy()
	{
		// The processing indicator stays visible until Cancel hides it at the end.
		processing.SetActive(true);

		if(lastStoreLock.type == StoreLock.LockType.Team)
		{
			StaticData.coinsManager.AddTeam(lastStoreLock.lockName, lastStoreLock.price);
		}
		else if(lastStoreLock.type == StoreLock.LockType.Stadium)
		{
			StaticData.coinsManager.AddStadium(lastStoreLock.lockName, lastStoreLock.price);
		}
		else if(lastStoreLock.type == StoreLock.LockType.Special)
		{
			StaticData.coinsManager.AddSpecial(lastStoreLock.lockName, lastStoreLock.price);
		}

		yield return new WaitForSeconds(0.1f);

		// Polls every 0.1 seconds until CoinsManager's request is no longer pending.
		while (StaticData.coinsManager.isPending) 
		{
			yield return new WaitForSeconds(0.1f);
		}

		// Waits for the full ownership reload so VerifyLock below sees the new purchase.
		yield return StartCoroutine(ValidadeItems());
		yield return new WaitForSeconds(0.1f);
		lastStoreLock.VerifyLock();
		yield return new WaitForSeconds(0.1f);
		lastStoreLock.UpdateQuantity();
		yield return new WaitForSeconds(0.1f);

		Cancel();
	}

	public void OpenStore(StoreLock storeLock)
	{
		lastStoreLock = storeLock;

		storeBox.SetActive(true);

		teamSprite.gameObject.SetActive(false);
		stadiumSprite.gameObject.SetActive(false);
		specialSprite.gameObject.SetActive(false);
		notAvailableText.gameObject.SetActive(false);

		itemName.text = storeLock.showedName;
		itemName.Commit();

		// Quick match shows a not-available message in place of a price or buy button.
		if(StaticData.isSinglePlayer && !StaticData.isTraining)
		{
			notAvailableText.gameObject.SetActive(true);
			itemPrice.gameObject.SetActive(false);
			buyButton.SetActive(false);
		}
		else 
		{
			itemPrice.gameObject.SetActive(true);
			itemPrice.text = storeLock.price.ToString();
			itemPrice.Commit();

			// The price must be at or below the user's coins. With 50 coins, an item priced 50 can
			// be bought and one priced 75 cannot.
			if(storeLock.price <= StaticData.user.getCoins() && !StaticData.isSinglePlayer)
			{
				buyButton.SetActive(true);
			}
			else
			{
				buyButton.SetActive(false);
			}
		}

		button1.SetActive(false);
		button2.SetActive(false);
		mesa.SetActive(false);
		stadiumLock.SetActive(false);

		if(storeLock.type == StoreLock.LockType.Team)
		{
			teamSprite.gameObject.SetActive(true);
			teamSprite.SetSprite(storeLock.lockName.ToLower());
		}
		else if(storeLock.type == StoreLock.LockType.Stadium)
		{
			stadiumSprite.gameObject.SetActive(true);
			// The stadium preview is named after the current table texture plus "-mini", not after
			// the lock name.
			stadiumSprite.SetSprite(StaticData.roomManager.mesa.renderer.material.mainTexture.name + "-mini");
		}
		else if(storeLock.type == StoreLock.LockType.Special)
		{
			specialSprite.gameObject.SetActive(true);
			specialSprite.SetSprite(storeLock.lockName.ToLower());
		}
	}

	/// <summary>
	/// Posts the hash and user id to the store items script and retries every second for as long as
	/// the request returns an error. The response's first element holds three lists, teams,
	/// stadiums and specials, in that order. In each entry, the first child holds the item name
	/// first and, for specials, a quantity second.
	/// </summary>
	public IEnumerator ValidadeItems()
	{
		WWWForm form = new WWWForm();
		form.AddField("hash", StaticData.hash);
		form.AddField("id_user", StaticData.user.getId());
		WWW www = new WWW(StaticData.url + StaticData.urlStoreItems, form);
		yield return www;

		while(www.error != null)
		{
			yield return new WaitForSeconds(1);
			www = new WWW(StaticData.url + StaticData.urlStoreItems, form);
			yield return www;
		}

		JSONObject obj = new JSONObject(www.text);

		JSONObject storeitems = obj.list[0];
		JSONObject storeteams = storeitems.list[0];
		JSONObject storestadiums = storeitems.list[1];
		JSONObject storespecials = storeitems.list[2];

		StaticData.teams.Clear();
		StaticData.stadiums.Clear();
		StaticData.specials.Clear();
		// Quantities are appended in the same order in which server specials are added, and
		// getQuantity relies on that pairing.
		specialsQuantities.Clear();

		foreach(JSONObject i in storeteams.list)
		{
			JSONObject team = i.list[0];
			if(!StaticData.teams.ContainsKey(team.list[0].str)) {
				StaticData.teams.Add(team.list[0].str, true);
			}
		}
		foreach(JSONObject i in storestadiums.list)
		{
			JSONObject stadium = i.list[0];
			if(!StaticData.stadiums.ContainsKey(stadium.list[0].str)) {
				StaticData.stadiums.Add(stadium.list[0].str, true);
			}
		}
		foreach(JSONObject i in storespecials.list)
		{
			JSONObject special = i.list[0];
			if(!StaticData.specials.ContainsKey(special.list[0].str)) {

				StaticData.specials.Add(special.list[0].str, true);
				specialsQuantities.Add(Mathf.RoundToInt(special.list[1].n));
			}
		}

		// Names from teamsList, stadiumsList and specialsList that are missing from the response
		// are added as false, so each known item has an entry.
		foreach(string team in teamsList)
		{
			if(!StaticData.teams.ContainsKey(team)) {
				StaticData.teams.Add(team, false);
			}
		}
		foreach(string stadium in stadiumsList)
		{
			if(!StaticData.stadiums.ContainsKey(stadium)) {
				StaticData.stadiums.Add(stadium, false);
			}
		}
		foreach(string special in specialsList)
		{
			if(!StaticData.specials.ContainsKey(special)) {
				StaticData.specials.Add(special, false);
			}
		}

	}

	/// <summary>
	/// Walks the specials table while counting positions and returns the quantity stored at the
	/// position of the matching key. Entries past the end of specialsQuantities, such as the false
	/// ones added from specialsList, give 0, and an unknown name also gives 0.
	/// </summary>
	public int getQuantity(string specialName)
	{
		int quantity = 0;
		int count = 0;
		foreach(KeyValuePair<string, bool> special in StaticData.specials)
		{
			if(count < specialsQuantities.Count && specialName == special.Key) {
				quantity = specialsQuantities[count];
			}
			count++;
		}
		return quantity;
	}

	/// <summary>
	/// TryGetValue leaves check false for a name with no entry. A few teams and the Calango stadium
	/// are always unlocked, while a special counts as unlocked only with a non-zero quantity.
	/// </summary>
	public bool VerifyLock(StoreLock.LockType type, string lockName)
	{
		bool check = false;

		if(type == StoreLock.LockType.Team)
		{
			StaticData.teams.TryGetValue(lockName, out check);

			if(lockName == "Brazil" || lockName == "China" || lockName == "Croatia" || lockName == "Italy")
			{
				check = true;
			}
		}
		else if(type == StoreLock.LockType.Stadium)
		{
			StaticData.stadiums.TryGetValue(lockName, out check);

			if(lockName == "Calango")
			{
				check = true;
			}
		}
		else if(type == StoreLock.LockType.Special)
		{
			StaticData.specials.TryGetValue(lockName, out check);

			if(getQuantity(lockName) == 0)
			{
				check = false;
			}
		}

		return check;
	}
}
