/*
 * Persistent fade overlay for scene changes. LoadLevel fades it in, stores the target in
 * StaticData.level and opens the loading scene after one second. When the scene changes, Update
 * reruns Start, which shows the overlay at 100% if loading just finished, and the next Update
 * fades it out.
 */
using UnityEngine;
using System.Collections;

public class LoadingManager : MonoBehaviour {

	public GameObject loadingGO;
	public tk2dSprite background;
	public tk2dSprite logo;
	public tk2dTextMesh loadingText;
	public tk2dTextMesh valueText;

	bool started = false;
	bool isLoading = false;

	float alpha = 1f;
	float alphaDestiny = 1f;

	string lastLevel = string.Empty;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	void Start()
	{
		lastLevel = Application.loadedLevelName;

		StaticData.loadingManager = this;

		if (StaticData.shouldFinishLoading)
		{
			StaticData.shouldFinishLoading = false;
			isLoading = false;
			loadingGO.SetActive(true);
			started = false;
			valueText.text = "100%";
			valueText.Commit();

			alpha = 1f;
			alphaDestiny = 1f;
		}
		else
		{
			started = true;
			alpha = 0f;
			alphaDestiny = 0f;
		}
	}

	public bool IsLoading()
	{
		return isLoading;
	}

	public void LoadLevel(string level)
	{
		isLoading = true;
		loadingGO.SetActive(true);
		valueText.text = "0%";
		valueText.Commit();
		alphaDestiny = 1f;

		StaticData.level = level;
		StartCoroutine(GoToLoading());
	}

	IEnumerator GoToLoading()
	{
		yield return new WaitForSeconds(1);
		Application.LoadLevel("loading");
	}

	/// <summary>
	/// Start is rerun on each scene change, because this object survives loads and Unity calls
	/// Start only once.
	/// </summary>
	void Update()
	{
		if (Application.loadedLevelName != lastLevel)
			Start();

		if (!started)
		{
			started = true;
			alphaDestiny = 0f;
		}

		// Alpha snaps to 0 below 0.01 so the lerp does not creep toward zero without end. The fade
		// rate is deltaTime times StaticData.loadingSpeed.
		if (alpha < 0.01f)
			alpha = 0f;

		alpha = Mathf.Lerp(alpha, alphaDestiny, Time.deltaTime*StaticData.loadingSpeed);

		background.color = new Color(background.color.r, background.color.g, background.color.b, alpha);
		logo.color = new Color(logo.color.r, logo.color.g, logo.color.b, alpha);
		loadingText.color = new Color(loadingText.color.r, loadingText.color.g, loadingText.color.b, alpha);
		valueText.color = new Color(valueText.color.r, valueText.color.g, valueText.color.b, alpha);

		loadingText.Commit();
		valueText.Commit();
	}
}
