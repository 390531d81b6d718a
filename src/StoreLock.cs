/*
 * Controls one purchasable lock overlay for a team, stadium or special. It takes an item name,
 * looks up its price tier, builds a localized display name and fades out once StoreManager reports
 * the item as owned. Awake takes the name from the parent object, or a fixed name for stadiums,
 * and ChangeName recalculates price, display name and lock state whenever the item changes.
 * Clicking hands this lock to StoreManager.OpenStore, and after a purchase StoreManager calls
 * VerifyLock and UpdateQuantity on it. Update fades the sprite and price text toward opaque while
 * locked and toward transparent once unlocked.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoreLock : MonoBehaviour
{
	public LockType type;
	public string lockName;
	public string showedName;
	public bool isLocked = true;

	/// <summary>
	/// Cached in Awake; Update reads it every frame.
	/// </summary>
	private tk2dSprite sprite;
	public tk2dTextMesh priceText;
	public int price;

	/// <summary>
	/// CalculatePrice clears and refills every tier list on each call, so any serialized contents
	/// are replaced.
	/// </summary>
	public List<string> teamsCheap = new List<string>();
	public List<string> teamsNormal = new List<string>();
	public List<string> teamsExpensive = new List<string>();
	public List<string> stadiumsCheap = new List<string>();
	public List<string> stadiumsNormal = new List<string>();
	public List<string> stadiumsExpensive = new List<string>();
	public List<string> specialsCheap = new List<string>();
	public List<string> specialsNormal = new List<string>();
	public List<string> specialsExpensive = new List<string>();

	public Special special;

	private void Awake()
	{
		if(type == LockType.Team)
		{
			ChangeName(transform.parent.gameObject.name);
		}
		else if(type == LockType.Stadium)
		{
			// Stadium locks start with a fixed name, whatever the parent object is called.
			ChangeName("Calango");
		}
		else if(type == LockType.Special)
		{
			// Specials take their display key from the Special component on the parent; ChangeName
			// then localizes it.
			special = transform.parent.gameObject.GetComponent<Special>();
			showedName = special.specialName;
			ChangeName(transform.parent.gameObject.name);
		}
		sprite = GetComponent<tk2dSprite>();

		CalculatePrice();
	}

	/// <summary>
	/// Checks teams, then stadiums, then specials, from cheap to expensive, and stops at the first
	/// exact, case-sensitive match. For example, lockName "Japan" matches teamsNormal and gets
	/// priceTeamNormal, 50. A name found in no list leaves price at its previous value.
	/// </summary>
	private void CalculatePrice()
	{
		teamsCheap.Clear();
		teamsNormal.Clear();
		teamsExpensive.Clear();
		stadiumsCheap.Clear();
		stadiumsNormal.Clear();
		stadiumsExpensive.Clear();
		specialsCheap.Clear();
		specialsNormal.Clear();
		specialsExpensive.Clear();

		teamsCheap.Add("Algeria");
		teamsCheap.Add("Bosnia");
		teamsCheap.Add("Egypt");
		teamsCheap.Add("Iran");
		teamsCheap.Add("Newzealand");
		teamsCheap.Add("Greece");

		teamsNormal.Add("Australia");
		teamsNormal.Add("Belgium");
		teamsNormal.Add("Cameroon");
		teamsNormal.Add("Colombia");
		teamsNormal.Add("Ivorycoast");
		teamsNormal.Add("Czechrepublic");
		teamsNormal.Add("Denmark");
		teamsNormal.Add("Ghana");
		teamsNormal.Add("Honduras");
		teamsNormal.Add("Ivorycoast");
		teamsNormal.Add("Mexico");
		teamsNormal.Add("Japan");
		teamsNormal.Add("Nigeria");
		teamsNormal.Add("Paraguay");
		teamsNormal.Add("Ecuador");
		teamsNormal.Add("Russia");
		teamsNormal.Add("Southkorea");
		teamsNormal.Add("Sweden");
		teamsNormal.Add("Switzerland");
		teamsNormal.Add("Turkey");
		teamsNormal.Add("Unitedstates");
		teamsNormal.Add("Uruguay");
		teamsNormal.Add("Chile");
		teamsNormal.Add("Costarica");

		teamsExpensive.Add("Spain");
		teamsExpensive.Add("Portugal");
		teamsExpensive.Add("Argentina");
		teamsExpensive.Add("England");
		teamsExpensive.Add("Germany");
		teamsExpensive.Add("Italy");
		teamsExpensive.Add("Netherlands");
		teamsExpensive.Add("France");

		stadiumsCheap.Add("Trafalgar");
		stadiumsCheap.Add("Himawari");

		stadiumsNormal.Add("Santarosa");
		stadiumsNormal.Add("Saignant");
		stadiumsNormal.Add("Zarangollo");
		stadiumsNormal.Add("Brosno");

		stadiumsExpensive.Add("Tupinambas");
		stadiumsExpensive.Add("Kumbo");
		stadiumsExpensive.Add("Freiburg");
		stadiumsExpensive.Add("Fricazza");
		stadiumsExpensive.Add("Culemborg");

		// Special locks are named after their parent object, so these entries are compared with
		// those names.
		specialsCheap.Add("10");
		specialsCheap.Add("16");

		specialsNormal.Add("9");
		specialsNormal.Add("12");
		specialsNormal.Add("7");
		specialsNormal.Add("8");
		specialsNormal.Add("5");
		specialsNormal.Add("18");
		specialsNormal.Add("11");

		specialsExpensive.Add("1");
		specialsExpensive.Add("2");
		specialsExpensive.Add("3");
		specialsExpensive.Add("4");
		specialsExpensive.Add("6");
		specialsExpensive.Add("15");
		specialsExpensive.Add("17");

		foreach(string teams in teamsCheap)
		{
			if(teams == lockName) { price = StaticData.priceTeamCheap; return; }
		}
		foreach(string teams in teamsNormal)
		{
			if(teams == lockName) { price = StaticData.priceTeamNormal; return; }
		}
		foreach(string teams in teamsExpensive)
		{
			if(teams == lockName) { price = StaticData.priceTeamExpensive; return; }
		}
		foreach(string stadiums in stadiumsCheap)
		{
			if(stadiums == lockName) { price = StaticData.priceStadiumCheap; return; }
		}
		foreach(string stadiums in stadiumsNormal)
		{
			if(stadiums == lockName) { price = StaticData.priceStadiumNormal; return; }
		}
		foreach(string stadiums in stadiumsExpensive)
		{
			if(stadiums == lockName) { price = StaticData.priceStadiumExpensive; return; }
		}
		foreach(string specials in specialsCheap)
		{
			if(specials == lockName) { price = StaticData.priceSpecialCheap; return; }
		}
		foreach(string specials in specialsNormal)
		{
			if(specials == lockName) { price = StaticData.priceSpecialNormal; return; }
		}
		foreach(string specials in specialsExpensive)
		{
			if(specials == lockName) { price = StaticData.priceSpecialExpensive; return; }
		}
	}

	private void Click()
	{
		// Opens the store window for this item; StoreManager keeps this lock to act on after a
		// purchase.
		StaticData.storeManager.OpenStore(this);
	}

	public void ChangeName(string newName)
	{
		lockName = newName;
		CalculatePrice();
		if(type == LockType.Team)
		{
			// Team display names come from RoomManager using the lowercase key, so "Japan" is
			// looked up as "japan".
			showedName = StaticData.roomManager.getName(lockName.ToLower());
		}
		else if(type == LockType.Stadium)
		{
			// The localized word for stadium followed by the raw stadium name.
			showedName = I2.Loc.ScriptLocalization.Get("Stadium") + " " + newName;
		}
		else if(type == LockType.Special)
		{
			showedName = I2.Loc.ScriptLocalization.Get(showedName);
		}
		VerifyLock();
	}

	/// <summary>
	/// Applies ownership from StoreManager. An owned item that is still locked is unlocked, loses
	/// its collider and grows to scale 2 over 2 seconds. An unowned item that was unlocked is
	/// locked again and shrinks back to scale 1. State changes only on such a mismatch, so repeated
	/// calls do not restart the tweens.
	/// </summary>
	public void VerifyLock()
	{
		if(!isLocked)
		{
			// A lock that is already open stops taking clicks even before ownership is checked.
			collider.enabled = false;
		}
		if(priceText != null)
		{
			priceText.text = price.ToString();
			// Commit makes the text mesh rebuild with the new price.
			priceText.Commit();
		}
		if(StaticData.storeManager.VerifyLock(type, lockName) && isLocked)
		{
			isLocked = false;
			collider.enabled = false;
			iTween.ScaleTo(gameObject, new Vector3(2f, 2f, 2f), 2f);
		}
		else if(!StaticData.storeManager.VerifyLock(type, lockName) && !isLocked)
		{
			isLocked = true;
			collider.enabled = true;
			iTween.ScaleTo(gameObject, new Vector3(1f, 1f, 1f), 2f);
		}

		// In quick match and training, special locks end up open whatever StoreManager reported.
		if(StaticData.isSinglePlayer || StaticData.isTraining)
		{
			if(type == LockType.Special)
			{
				isLocked = false;
				collider.enabled = false;
			}
		}
	}

	public void UpdateQuantity()
	{
		if(special != null)
		{
			special.UpdateQuantity();
		}
	}

	private void OnEnable()
	{
		// Re-checks ownership each time the object is shown, so tables loaded while it was hidden
		// are reflected.
		VerifyLock();
	}

	private void Update()
	{
		if(isLocked) {
			// Moves alpha a fraction Time.deltaTime * 3 of the remaining way each frame, about 5%
			// per frame at 60 fps, so the fade eases out instead of running linearly.
			sprite.color = Color.Lerp(sprite.color, new Color(sprite.color.r, sprite.color.g, sprite.color.b, 1f), Time.deltaTime * 3);
		} else {
			sprite.color = Color.Lerp(sprite.color, new Color(sprite.color.r, sprite.color.g, sprite.color.b, 0f), Time.deltaTime * 3);
		}

		if(priceText != null) {
			// The price text copies the sprite's alpha so both fade together.
			priceText.color = new Color(priceText.color.r, priceText.color.g, priceText.color.b, sprite.color.a);
		}

	}

	public enum LockType
	{
		Team,
		Stadium,
		Special
	}


}
