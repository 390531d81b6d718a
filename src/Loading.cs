/*
 * Runs in the loading scene: it starts one async load of StaticData.level, shows its percent, and
 * polls again every 0.05 s.
 */
using UnityEngine;
using System.Collections;

public class Loading : MonoBehaviour {

	public tk2dTextMesh valueText;
	AsyncOperation loading;

	void Start()
	{
		StartCoroutine(LoadLevel());
	}

	IEnumerator LoadLevel()
	{
		yield return new WaitForSeconds(0.05f);

		if (loading == null)
		{
			loading = Application.LoadLevelAsync(StaticData.level);
			loading.allowSceneActivation = false;
		}
		int progress = (int)(loading.progress * 100f);
		
		valueText.text = progress + "%";
		valueText.Commit();

		// With activation held back, progress stops at 0.9, shown as 90, so reaching 89 activates
		// the scene.
		if (progress < 89f)
		{
			StartCoroutine(LoadLevel());
		}
		else
		{
			StaticData.shouldFinishLoading = true;
			loading.allowSceneActivation = true;
		}
		yield return 0;
	}
}
