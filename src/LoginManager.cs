/*
 * Runs the login screen. It checks the app version against the server, slides the login box in or
 * out, posts credentials and connects to Photon, then hands over to the lobby. ValidadeVersion
 * decides whether the box is shown. Login fills StaticData.user and starts the Photon connection.
 * OnConnectedToPhoton then calls VerifyConnected, which switches panels and starts
 * LobbyManager.UpdateUserData. On mobile platforms the box is raised while a text field has focus.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

public class LoginManager : MonoBehaviour {
	public GameObject loginPanel;
	public GameObject signupPanel;
	public GameObject lobbyPanel;

	public tk2dUITextInput usernameInput;
	public tk2dUITextInput passwordInput;
	public tk2dTextMesh messageLabel;

	public GameObject loginBox;
	public Vector3 boxShowPos;
	public Vector3 boxHidePos;
	public Vector3 boxSuspPos;

	/// <summary>
	/// Whether a text field has focus on a mobile platform. Update re-runs ShowLogin only when this
	/// changes.
	/// </summary>
	bool isSusp;

	public tk2dTextMesh message;
	public bool thereIsConnection = false;

	/// <summary>
	/// Takes the box's scene position as the shown position, 3 units above it as hidden and 0.75
	/// above it as raised, and starts hidden. VerifyConnected skips the login screen if Photon is
	/// already connected.
	/// </summary>
	void Start() {
		StaticData.loginManager = this;
		StartCoroutine(VerifyConnected());

		boxShowPos = loginBox.transform.position;
		boxHidePos = loginBox.transform.position;
		boxSuspPos = loginBox.transform.position;

		boxHidePos.y += 3;
		boxSuspPos.y += 0.75f;
		loginBox.transform.position = boxHidePos;

	}

	/// <summary>
	/// Posts the hash to the settings endpoint and retries each second while the request errors. It
	/// reads the first string of the first entry as the latest version and compares the dotted
	/// parts numerically; both versions need three numeric parts. For example, 1.4.0 against 1.3.9
	/// passes on the minor part, while 1.3.8 against 1.3.9 fails on the patch part, hides the box
	/// and shows the required version. A "0" reply changes nothing.
	/// </summary>
	public IEnumerator ValidadeVersion() {
		message.text = I2.Loc.ScriptLocalization.Get("connecting...");
		message.Commit();
		WWWForm form = new WWWForm();
		form.AddField("hash",StaticData.hash);     
		WWW www = new WWW(StaticData.url + StaticData.urlSettings, form);
		yield return www;

		//Trava a tela até pegar os dados
		while (www.error != null) {
			yield return  new WaitForSeconds(1f);
			www = new WWW(StaticData.url + StaticData.urlSettings, form);
			yield return www;
		}

		if (www.error == null || www.error == string.Empty) {
			if (www.text != "0") {
				JSONObject obj = new JSONObject(www.text);
				JSONObject settings = obj.list[0];
				string last_version = settings.list[0].str;

				string[] last_versions = last_version.Split('.');
				string[] versions = StaticData.version.Split('.');

				bool isValidVersion = false;

				if(int.Parse(versions[0]) > int.Parse(last_versions[0])) {//A 1ª versão é mais nova
					isValidVersion = true;
				}else if(int.Parse(versions[0]) == int.Parse(last_versions[0])) {
					if(int.Parse(versions[1]) > int.Parse(last_versions[1])) {//A 1ª versão é mais nova
						isValidVersion = true;
					}else if(int.Parse(versions[1]) == int.Parse(last_versions[1])) {
						if(int.Parse(versions[2]) >= int.Parse(last_versions[2])) {//A 1ª versão é mais nova
							isValidVersion = true;
						}
					}
				}
				if(isValidVersion) {
					ShowLogin();
				}else{
					HideLogin();
					message.text = I2.Loc.ScriptLocalization.Get("version outdated")+last_version;
					message.Commit();
				}
			}
		}  else {
			Debug.Log(www.error);
			HideLogin();
			message.text = I2.Loc.ScriptLocalization.Get("verify connection");
			GA.API.Error.NewEvent(GA_Error.SeverityType.error, www.error);
			message.Commit();
		}
	}

	public void Back() {
		HideLogin();
		StaticData.startManager.Startmenu();
	}

	/// <summary>
	/// Desktop platforms always use the normal position; mobile uses the raised one while a field
	/// is focused. It also clears the status text and prefills the username.
	/// </summary>
	void ShowLogin() {
		thereIsConnection = true;
		if(Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.BB10Player && Application.platform != RuntimePlatform.WP8Player) {
			iTween.MoveTo(loginBox,iTween.Hash("y",boxShowPos.y,"time",1f,"easeType",iTween.EaseType.easeInOutBack));
		}else if(usernameInput.IsFocus || passwordInput.IsFocus) {
			iTween.MoveTo(loginBox,iTween.Hash("y",boxSuspPos.y,"time",1f,"easeType",iTween.EaseType.easeInOutBack));
		}else {
			iTween.MoveTo(loginBox,iTween.Hash("y",boxShowPos.y,"time",1f,"easeType",iTween.EaseType.easeInOutBack));
		}
		message.text = string.Empty;
		message.Commit();
		UpdateUsername();
	}

	void HideLogin() {
		thereIsConnection = false;
		iTween.MoveTo(loginBox,iTween.Hash("y",boxHidePos.y,"time",1f,"easeType",iTween.EaseType.easeInOutBack));
	}

	/// <summary>
	/// Only fills a blank field, so a typed username is never replaced by the saved one.
	/// </summary>
	public void UpdateUsername() {
		if(usernameInput.Text.Trim().Length == 0) {
			usernameInput.Text =  PlayerPrefs.GetString("LastUserName",string.Empty);
		}
	}
	/// <summary>
	/// The password is sent as the MD5 of the password followed by the lowercased username; a "0"
	/// reply means the credentials were rejected. The 0.2 s pause leaves the success text visible
	/// before the fields are parsed into the new User. The app version is passed as Photon's game
	/// version, and the username becomes the Photon player name that room names and invites rely
	/// on.
	/// </summary>
	IEnumerator Login() {

		messageLabel.text = StaticData.colorBlack+I2.Loc.ScriptLocalization.Get("LOGGING IN...");
		messageLabel.Commit();
		WWWForm form = new WWWForm();
		form.AddField("user",usernameInput.Text);      
		form.AddField("pass",StaticData.md5(passwordInput.Text+usernameInput.Text.ToLower()));     
		form.AddField("hash",StaticData.hash);     
		WWW www = new WWW(StaticData.url + StaticData.urlLogin, form);

		yield return www;
		if (www.error == null || www.error == string.Empty) {
			if (www.text != "0") {
				
				messageLabel.text = StaticData.colorBlack+I2.Loc.ScriptLocalization.Get("LOGIN SUCCESSFULL");
				messageLabel.Commit();
				
				yield return new WaitForSeconds(0.2f);
				
				Dictionary<string, object> data = Json.Deserialize( www.text ) as Dictionary<string, object>;
				int id = int.Parse( (string) data["id"] );
				string user = (string) data["user"];
				int score = int.Parse( (string) data["score"] );
				int coins = int.Parse( (string) data["coins"] );

				StaticData.user = new User(id,user,score,coins);
				StaticData.user.formation = PlayerPrefs.GetInt("Formation",0);

				StaticData.coinsManager.UpdateCoins();
				StartCoroutine(StaticData.storeManager.ValidadeItems());

				GA.SettingsGA.SetCustomUserID(user);

				if(PhotonNetwork.connectionState != ConnectionState.Connected) {
					messageLabel.text = StaticData.colorBlack+I2.Loc.ScriptLocalization.Get("connecting...");
					messageLabel.Commit();
					PhotonNetwork.ConnectUsingSettings(StaticData.version);
					PhotonNetwork.playerName = StaticData.user.getUser();
				}else {
					StartCoroutine(VerifyConnected());
					messageLabel.text = StaticData.colorRed+I2.Loc.ScriptLocalization.Get("ERROR CONNECTING");
					messageLabel.Commit();
				}
			}else {
				messageLabel.text = StaticData.colorRed+I2.Loc.ScriptLocalization.Get("USER OR PASSWORD INVALID");
				messageLabel.Commit();
			}
		}  else {
			messageLabel.text = StaticData.colorRed+www.error;
			messageLabel.Commit();
		}
	}

	/// <summary>
	/// Focus tracking only happens on the four mobile platforms listed; elsewhere isSusp stays
	/// false.
	/// </summary>
	void Update() {
		bool before = isSusp;
		if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.BB10Player || Application.platform == RuntimePlatform.WP8Player) {
			if(usernameInput.IsFocus || passwordInput.IsFocus) {
				isSusp = true;
			}else {
				isSusp = false;
			}
		}

		if(before != isSusp) {
			ShowLogin();
		}
	}

	/// <summary>
	/// The short delay lets Photon's state settle before it is read. If connected, it destroys this
	/// player's networked objects and leaves any room, then shows the lobby and starts loading user
	/// data and store items; if not connected it does nothing.
	/// </summary>
	IEnumerator VerifyConnected() {
		yield return new WaitForSeconds(0.1f);
		if(PhotonNetwork.connected) {
			if(PhotonNetwork.room != null) {
				PhotonNetwork.DestroyPlayerObjects(PhotonNetwork.player);
				PhotonNetwork.LeaveRoom();
			}
			messageLabel.text = string.Empty;
			messageLabel.Commit();
			loginPanel.SetActive(false);
			lobbyPanel.SetActive(true);
			StaticData.startManager.startPanel.SetActive(false);
			StaticData.mainMenuManager.SetLobby();
			StaticData.isSinglePlayer = false;
			StartCoroutine(StaticData.lobbyManager.UpdateUserData());
			StartCoroutine(StaticData.storeManager.ValidadeItems());
		}
	}

	/// <summary>
	/// Photon only connects after Login has set StaticData.user, so the name saved here is
	/// available to UpdateUsername on the next visit.
	/// </summary>
	void OnConnectedToPhoton() {
		passwordInput.Text = string.Empty;
		StartCoroutine(VerifyConnected());
		PlayerPrefs.SetString("LastUserName",StaticData.user.getUser());
	}

	void Signup() {
		loginPanel.SetActive(false);
		signupPanel.SetActive(true);
		StaticData.mainMenuManager.SetSignup();
		StaticData.signupManager.SetFocus();
	}
}
