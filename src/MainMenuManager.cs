/*
 * Switches the main menu between screens. Start records the logo's resting height and a hidden
 * height one unit higher, registers itself in StaticData, shows the version and opens the start
 * screen. Each public SetX method pairs logo tweens with one background switch, and each
 * background switch turns on exactly one of the six panels and turns off the rest. Start must run
 * before any SetX call, since the logo heights they tween to stay zero until then.
 */
using UnityEngine;

public class MainMenuManager : MonoBehaviour {
	public GameObject logo;
	public GameObject bgStart;
	public GameObject bgLogin;
	public GameObject bgLobby;
	public GameObject bgTimes;
	public GameObject bgCredits;
	public GameObject bgTutorial;
	private Vector3 curPosition;
	private Vector3 curSize;
	public tk2dTextMesh versionText;

	private float startLogoPosY;
	private float hidedLogoPosY;

	// Use this for initialization
	void Start () {
		StaticData.Verify();
		startLogoPosY = logo.transform.position.y;
		// The hidden height is one world unit above the resting one, e.g. a resting y of 2.0 gives
		// a hidden y of 3.0.
		hidedLogoPosY = logo.transform.position.y + 1;
		// Registering here lets other code reach this instance through StaticData.
		StaticData.mainMenuManager = this;
		versionText.text =  "v. " + StaticData.version +" beta";
		versionText.Commit ();
		SetStart ();
		StaticData.audioManager.PlayBackgroundMusic(AudioManager.BGM.Intro);
	}

	public void SetStart(){
		SetLogoShow ();
		SetLogoBig ();
		SetBgStart ();
	}
			
	public void SetLogin(){
		SetLogoShow ();
		SetLogoSmall ();
		SetBgLogin ();
	}

	public void SetLobby(){
		SetLogoHide ();
		SetBgLobby ();
	}

	public void SetTimes(){
		SetLogoHide ();
		SetBgTimes ();
	}

	/// <summary>
	/// Signup reuses the login background but hides the logo instead of shrinking it.
	/// </summary>
	public void SetSignup(){
		SetLogoHide ();
		SetBgLogin ();
	}

	public void SetCredits(){
		SetLogoHide ();
		SetBgCredits ();
	}

	public void SetTutorial(){
		SetLogoHide ();
		SetBgTutorial ();
	}

	private void SetBgStart(){
		bgStart.SetActive (true);
		bgLogin.SetActive (false);
		bgLobby.SetActive (false);
		bgTimes.SetActive (false);
		bgCredits.SetActive (false);
		bgTutorial.SetActive (false);
	}

	private void SetBgLogin(){
		bgStart.SetActive (false);
		bgLogin.SetActive (true);
		bgLobby.SetActive (false);
		bgTimes.SetActive (false);
		bgCredits.SetActive (false);
		bgTutorial.SetActive (false);
	}

	private void SetBgLobby(){
		bgStart.SetActive (false);
		bgLogin.SetActive (false);
		bgLobby.SetActive (true);
		bgTimes.SetActive (false);
		bgCredits.SetActive (false);
		bgTutorial.SetActive (false);
	}

	private void SetBgTimes(){
		bgStart.SetActive (false);
		bgLogin.SetActive (false);
		bgLobby.SetActive (false);
		bgTimes.SetActive (true);
		bgCredits.SetActive (false);
		bgTutorial.SetActive (false);
	}

	private void SetBgCredits(){
		bgStart.SetActive (false);
		bgLogin.SetActive (false);
		bgLobby.SetActive (false);
		bgTimes.SetActive (false);
		bgCredits.SetActive (true);
		bgTutorial.SetActive (false);
	}

	private void SetBgTutorial(){
		bgStart.SetActive (false);
		bgLogin.SetActive (false);
		bgLobby.SetActive (false);
		bgTimes.SetActive (false);
		bgCredits.SetActive (false);
		bgTutorial.SetActive (true);
	}

	private void SetLogoShow(){
		// Only y is tweened, over one second; easeInOutBack overshoots slightly before settling.
		iTween.MoveTo(logo, iTween.Hash("y", startLogoPosY, "time", 1f, "easeType",iTween.EaseType.easeInOutBack));
	}

	private void SetLogoHide(){
		iTween.MoveTo(logo, iTween.Hash("y", hidedLogoPosY, "time", 1f, "easeType",iTween.EaseType.easeInOutBack));
	}

	private void SetLogoBig(){
		// Full size for the start screen, while SetLogoSmall shrinks every axis to 0.6 for login,
		// both over one second.
		iTween.ScaleTo (logo, new Vector3 (1,1,1), 1f);
	}

	private void SetLogoSmall(){
		iTween.ScaleTo (logo, new Vector3 (0.6f,0.6f,0.6f), 1f);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	private void Mute(){
		StaticData.audioManager.Mute ();
	}

	private void UnMute(){
		StaticData.audioManager.UnMute ();
	}
}
