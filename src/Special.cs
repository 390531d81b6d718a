/*
 * Drives one special-item button through four modes: a choice list, a selected slot, use during
 * play, and display for the enemy. The Set methods switch the mode, show or hide the name label
 * and set the sprite scale. Click then passes the item to StaticData.roomManager or
 * StaticData.specialsManager, depending on the mode. isEnabled and quantity limit how often a
 * choice is counted, and UpdateQuantity re-reads the stock from StaticData.storeManager and
 * enables the item again.
 */
using UnityEngine;

public class Special : MonoBehaviour {

	public int number;
	public string specialName, description;
	public int quantity;

	public tk2dTextMesh nameText;
	public tk2dTextMesh quantityText;

	public enum SpecialType{
		Choose,
		Selected,
		Gameplay,
		Enemy
	}
	private SpecialType currentType;

	private tk2dSprite sprite;
	private tk2dButton button;

	public bool isEnabled = true;

	void Awake(){
		// A number of -1 skips filling the localized name label.
		if (number != -1) {
			nameText.text = StaticData.colorBlack + I2.Loc.ScriptLocalization.Get (specialName);
			nameText.Commit ();
		} 

		sprite = gameObject.GetComponent<tk2dSprite> ();

		button = gameObject.GetComponent<tk2dButton> ();
		// Points the button at the camera named tk2dCamera; if several match the last one wins,
		// and if none match the button keeps its own setting.
		Camera[] cameras = Camera.allCameras;
		foreach (Camera c in cameras) {
			if (c.name == "tk2dCamera")
				button.viewCamera = c;
		}
	}

	// Methods
	void Click () {
		// AddSpecial runs on every click in this mode, but the quantity drops only once; isEnabled
		// then stays false until UpdateQuantity runs.
		if (currentType == SpecialType.Choose){
			StaticData.roomManager.AddSpecial (this);
			if(isEnabled){
				if(quantityText != null){
					quantity--;
					quantityText.text = quantity.ToString ();
					quantityText.Commit ();
					isEnabled = false;
				}
			}
		}
		else if (currentType == SpecialType.Selected) {
			StaticData.roomManager.RemoveSpecial (this);
		} else if (currentType == SpecialType.Gameplay) {
			if (isEnabled) {
				StaticData.specialsManager.UseSpecial (this);
			}
		}
	}

	public void SetChoose(){
		currentType = SpecialType.Choose;
		ShowName ();
		sprite.scale = new Vector3 (0.8f, 0.8f, 0.8f);
	}

	public void SetSelected(){
		currentType = SpecialType.Selected;
		HideName ();
		sprite.scale = new Vector3 (0.3f, 0.3f, 0.3f);
	}

	public void SetGameplay(){
		currentType = SpecialType.Gameplay;
		HideName ();
		sprite.scale = new Vector3 (1f, 1f, 1f);
	}

	public void SetEnemy(){
		currentType = SpecialType.Enemy;
		HideName ();
		Destroy(GetComponent<tk2dButton> ());
		sprite.scale = new Vector3 (0.8f, 0.8f, 0.8f);
	}

	void HideName(){
		nameText.gameObject.SetActive (false);
	}

	void ShowName(){
		nameText.gameObject.SetActive (true);
	}

	public void UpdateQuantity(){
		isEnabled = true;
		// Stock is shown only in multiplayer games that are not training. The store lookup is
		// keyed by number as a string, and a quantity of zero hides the count.
		if (!StaticData.isSinglePlayer && !StaticData.isTraining) {
			quantity = StaticData.storeManager.getQuantity (number.ToString ());
			if (quantity == 0) {
				quantityText.gameObject.SetActive (false);
			} else {
				quantityText.gameObject.SetActive (true);
				quantityText.text = quantity.ToString ();
				quantityText.Commit ();
			}
		} else {
			quantityText.gameObject.SetActive (false);
		}
	}

	void OnEnable(){
		// Only in the mainmenu scene, and only for specials with a quantity label, is the stock
		// refreshed each time the object is enabled.
		if (Application.loadedLevelName == "mainmenu") {
			if (quantityText != null) {
				UpdateQuantity ();
			}
		}
	}

}
