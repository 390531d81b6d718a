/*
 * Applies the last saved language if localization still has it, then loads the main menu through
 * the loading screen.
 */
using UnityEngine;
using I2.Loc;

public class Init : MonoBehaviour {

	void Start () {

		string language = PlayerPrefs.GetString("Last Language", I2.Loc.LocalizationManager.CurrentLanguage);

		if ( I2.Loc.LocalizationManager.HasLanguage(language))
			I2.Loc.LocalizationManager.CurrentLanguage = language;

		StaticData.loadingManager.LoadLevel("mainmenu");
	}
}
