/*
 * Drives the online lobby screen. It loads the signed-in user's record from the web server, shows
 * ranking and friends tabs, and runs Photon matchmaking for both random ranked matches and friend
 * challenges. Random matchmaking runs from RankedMatch through JoinRandomRoom. If no room matches,
 * OnPhotonRandomJoinFailed hosts a two-player room, and OnJoinedRoom either fires the
 * ServerAccepted RPC or arms a timeout that Update enforces. The isLookingForARoom flag is shared
 * by these steps, Cancel and Update. Challenges are rooms named after the host whose "invite"
 * property holds the friend's name. Losing the Photon connection returns to the login panel
 * through Logout.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class LobbyManager : Photon.MonoBehaviour {

	public GameObject lobbyPanel;
	public GameObject roomPanel;
	public GameObject loginPanel;
	public GameObject signupPanel;

	public tk2dTextMesh userName;
	public tk2dTextMesh userScore;
	public tk2dTextMesh userRanking;
	public tk2dTextMesh userCoins;
	public tk2dTextMesh countOfPlayers;
	public tk2dTextMesh userPing;
	public tk2dTextMesh countOfAvailablePlayer;

	public tk2dButton rankedMatchButton;
	public tk2dButton cancelButton;
	public tk2dTextMesh message;
	public Transform buttonShowPos;
	public Transform buttonHidePos;
	/// <summary>
	/// True from RankedMatch until a match is found, the search is cancelled or it times out. It
	/// blocks repeated join requests, enables the timeout check in Update and decides which of the
	/// two buttons slides into view.
	/// </summary>
	private bool isLookingForARoom = false;

	/// <summary>
	/// Parallel lists: tab i's background and tab i's label must sit at the same index, and the
	/// same holds for tabsFriends and tabsFriendsText.
	/// </summary>
	public List<GameObject> tabsRanking = new List<GameObject>();
	public List<tk2dTextMesh> tabsRankingText = new List<tk2dTextMesh>();

	public List<GameObject> tabsFriends = new List<GameObject>();
	public List<tk2dTextMesh> tabsFriendsText = new List<tk2dTextMesh>();
	public GameObject tabFriendsList;
	public GameObject tabFriendsAdd;
	public tk2dUITextInput usernameInput;
	public tk2dTextMesh messageAdd;

	public tk2dTextMesh usersText;
	public tk2dTextMesh scoresText;
	public tk2dTextMesh rankingsText;
	/// <summary>
	/// Lets Update open the global ranking tab once, on the first frame the score manager has
	/// global users.
	/// </summary>
	private bool isWaitingForRanking = true;

	public GameObject friendButtonPrefab;
	public tk2dTextMesh friendsText;

	public Transform waypointButton1;
	public Transform waypointButton2;

	/// <summary>
	/// The search times out when timeEnteredOnTheRoom + timeToCountAfterEntered falls behind
	/// Time.timeSinceLevelLoad. The huge default keeps it from firing until OnJoinedRoom sets a
	/// real window. For example, joining at 12 s with a 25 s draw shows "No players found" after 37
	/// s.
	/// </summary>
	float timeEnteredOnTheRoom = 0;
	float timeToCountAfterEntered = 99999999;

	/// <summary>
	/// Makes the turn sound play once each time the count of waiting rooms rises from zero, instead
	/// of every frame.
	/// </summary>
	bool playedTurnSound = false;

	/// <summary>
	/// Name of the friend this client has challenged, or empty. That friend's first button becomes
	/// CancelChallenge.
	/// </summary>
	string challengedPlayer = string.Empty;

	/// <summary>
	/// Registers this instance in StaticData so other managers can call back into it, and leaves
	/// any room still joined when the lobby starts. It also starts the once-a-second friends text
	/// refresh. autoCleanUpPlayerObjects is turned off only on the branch where no room is joined.
	/// </summary>
	void Start() {
		StaticData.lobbyManager = this;
		if(PhotonNetwork.room != null) {
			PhotonNetwork.LeaveRoom();
		}

		if(PhotonNetwork.inRoom) {
			PhotonNetwork.LeaveRoom();
		}else {
			PhotonNetwork.autoCleanUpPlayerObjects = false;
		}

		StartCoroutine(LoopListFriends());
	}

	/// <summary>
	/// Posts user and hash to the user endpoint and retries every second for as long as the request
	/// reports an error, so the coroutine only moves on once the server answers. A "0" reply
	/// changes nothing. Otherwise the JSON fields, which arrive as strings, are parsed into a new
	/// User that replaces StaticData.user, with the formation restored from PlayerPrefs. The labels
	/// are then refreshed, scores are reloaded, and another UpdateFriendsLoop is started on each
	/// successful call.
	/// </summary>
	public IEnumerator UpdateUserData() {
		WWWForm form = new WWWForm();
		form.AddField("user",StaticData.user.getUser());      
		form.AddField("hash",StaticData.hash); 
		
		WWW www = new WWW(StaticData.url + StaticData.urlUser, form);
		
		yield return www;
		while (www.error != null) {
			yield return  new WaitForSeconds(1f);
			www = new WWW(StaticData.url + StaticData.urlUser, form);
			yield return www;
		}
		if (www.error == null || www.error == string.Empty) {

			if (www.text != "0") {

				Dictionary<string, object> data = Json.Deserialize( www.text ) as Dictionary<string, object>;
				int id = int.Parse( (string) data["id"] );
				string user = (string) data["user"];
				int score = int.Parse( (string) data["score"] );
				int coins = int.Parse( (string) data["coins"] );
				string ranking = StaticData.rankingManager.getRanking(score);

				StaticData.user = new User(id,user,score,coins);
				StaticData.user.formation = PlayerPrefs.GetInt("Formation",0);

				userName.text = StaticData.user.getUser();
				userName.Commit();

				userScore.text = StaticData.user.getScore().ToString();
				userScore.Commit();

				ranking = StaticData.rankingManager.ColorizeRanking(ranking);
				userRanking.text = ranking;
				userRanking.Commit();

				StaticData.scoreManager.UpdateScores();
				StartCoroutine(UpdateFriendsLoop());
			}
		}
	}

	/// <summary>
	/// Refreshes the friends data every StaticData.timeToUpdateFriendsList seconds by starting a
	/// fresh copy of itself. It keeps going until Unity stops this behaviour's coroutines.
	/// </summary>
	IEnumerator UpdateFriendsLoop() {
		StaticData.friendsManager.UpdateFriends();
		yield return new WaitForSeconds(StaticData.timeToUpdateFriendsList);
		StartCoroutine(UpdateFriendsLoop());
	}

	void OnApplicationPause(bool pause) {
	}
	
	/// <summary>
	/// Reached from both Photon failure callbacks. It drops the connection if one is open, clears
	/// the user, leaves only the login panel visible, re-runs the version check and reloads the
	/// "mainmenu" scene.
	/// </summary>
	private void Logout() {
		if(PhotonNetwork.connectionState == ConnectionState.Connected) {
			PhotonNetwork.Disconnect();
		}
		StaticData.user = null;
		lobbyPanel.SetActive (false);
		roomPanel.SetActive(false);
		signupPanel.SetActive(false);
		loginPanel.SetActive (true);
		StartCoroutine(StaticData.loginManager.ValidadeVersion());
		StaticData.mainMenuManager.SetStart();
		StaticData.loadingManager.LoadLevel("mainmenu");
	}

	/// <summary>
	/// Only acts when no search is running. It asks Photon for a random room whose "invite"
	/// property is empty, which excludes challenge rooms. An expectedMaxPlayers of 0 applies no
	/// size filter. Resetting the timeout window keeps the old timer from firing before
	/// OnJoinedRoom rearms it.
	/// </summary>
	private void RankedMatch() {
		StaticData.isSinglePlayer = false;
		StaticData.isTraining = false;
		if(!isLookingForARoom) {
			message.text = I2.Loc.ScriptLocalization.Get("LOOKING FOR A PLAYER");
			Hashtable expectedCustomRoomProperties = new Hashtable();
			expectedCustomRoomProperties["invite"] = string.Empty;
			
			byte expectedMaxPlayers = 0;
			PhotonNetwork.JoinRandomRoom(expectedCustomRoomProperties, expectedMaxPlayers);
			timeToCountAfterEntered = 99999999;
			
			isLookingForARoom = true;
		}
	}

	/// <summary>
	/// Undoes both kinds of waiting: it clears any pending challenge, leaves the room if one is
	/// joined, stops the search and blanks the status message.
	/// </summary>
	public void Cancel() {
		challengedPlayer = string.Empty;
		StaticData.friendsManager.UpdateFriends();
		if(PhotonNetwork.room!=null) {
			PhotonNetwork.LeaveRoom();
		}
		isLookingForARoom = false;
		message.text = string.Empty;
		message.Commit();
	}
	
	/// <summary>
	/// No open room matched, so this client hosts one. The room is named after the player, visible,
	/// open and capped at 2 players. "invite" is empty and listed as a lobby property, so other
	/// clients' JoinRandomRoom filter and room lists can see it.
	/// </summary>
	void OnPhotonRandomJoinFailed() {
		Hashtable _ht;
		_ht = new Hashtable();
		_ht["invite"] = string.Empty;
		// here you set the lobby properties for filtering
		string[] _strLobbyProps;
		_strLobbyProps = new string[1];
		_strLobbyProps[0] = "invite";
		
		PhotonNetwork.CreateRoom(PhotonNetwork.playerName, true, true, 2, _ht, _strLobbyProps);
	}
	
	/// <summary>
	/// The joiner who fills the room to 2 sends ServerAccepted to everyone, so the host and the
	/// joiner start preparing together. A player who is alone in the room is the host waiting for
	/// an opponent, so it records when it entered and arms a random 20 to 30 second timeout.
	/// </summary>
	void OnJoinedRoom() {
		if(PhotonNetwork.room.playerCount==2) {
			isLookingForARoom = false;
			photonView.RPC("ServerAccepted", PhotonTargets.All, true);
		}else{
			
			timeEnteredOnTheRoom = Time.timeSinceLevelLoad;
			timeToCountAfterEntered = UnityEngine.Random.Range(20f,30f);
		}
	}

	/// <summary>
	/// Runs on every client in the room. The only call shown passes true, which starts
	/// PreparingRoom; false makes the client leave the room.
	/// </summary>
	[RPC]
	private void ServerAccepted(bool isAccept) {
		if(isAccept) {
			StartCoroutine(PreparingRoom());
		}else{
			PhotonNetwork.LeaveRoom();
		}
	}

	/// <summary>
	/// Shows "player found" for half a second, then swaps the lobby panel for the room panel and
	/// has the main menu and room manager set up the match.
	/// </summary>
	IEnumerator PreparingRoom() {
		isLookingForARoom = false;
		message.text = I2.Loc.ScriptLocalization.Get("PLAYER FOUND");
		
		yield return new WaitForSeconds(0.5f);
		lobbyPanel.SetActive (false);
		roomPanel.SetActive (true);
		StaticData.mainMenuManager.SetTimes();
		StaticData.roomManager.UpdateRoomData();
	}

	void OnFailedToConnectToPhoton() {
		Debug.Log("OnFailedToConnectToPhoton");
		Logout();
	}

	void OnDisconnectedFromPhoton() {
		Debug.Log ("OnDisconnectedFromPhoton");
		Logout();
	}

	#region ranking
	/// <summary>
	/// Highlights tab j, with its background on and a yellow label, and dims every other tab. An
	/// out-of-range j dims them all.
	/// </summary>
	void ChangeTabFriendsColors(int j) {
		for(int i=0;i<tabsFriends.Count;i++) {
			if(j==i){
				tabsFriends[i].renderer.enabled=true;
				tabsFriendsText[i].color = Color.yellow;
			}else{
				tabsFriends[i].renderer.enabled=false;
				tabsFriendsText[i].color = Color.white;
			}
		}
	}

	/// <summary>
	/// Same highlighting as the friends tabs. The handlers below use 0 for global, 1 for daily, 2
	/// for weekly and 3 for monthly.
	/// </summary>
	void ChangeTabRankingColors(int j) {
		for(int i=0;i<tabsRanking.Count;i++) {
			if(j==i){
				tabsRanking[i].renderer.enabled=true;
				tabsRankingText[i].color = Color.yellow;
			}else{
				tabsRanking[i].renderer.enabled=false;
				tabsRankingText[i].color = Color.white;
			}
		}
	}

	/// <summary>
	/// The four period handlers differ only in the tab index and which score manager lists they
	/// pass to ReadjustRankingTabs.
	/// </summary>
	void GlobalTab() {
		ChangeTabRankingColors(0);
		ReadjustRankingTabs(
			StaticData.scoreManager.getGlobalUsers(),
			StaticData.scoreManager.getGlobalScores(),
			StaticData.scoreManager.getGlobalTotalScores()
		);
	}

	void DailyTab() {
		ChangeTabRankingColors(1);
		ReadjustRankingTabs(
			StaticData.scoreManager.getDailyUsers(),
			StaticData.scoreManager.getDailyScores(),
			StaticData.scoreManager.getDailyTotalScores()
		);
	}
	
	void WeeklyTab() {
		ChangeTabRankingColors(2);
		ReadjustRankingTabs(
			StaticData.scoreManager.getWeeklyUsers(),
			StaticData.scoreManager.getWeeklyScores(),
			StaticData.scoreManager.getWeeklyTotalScores()
		);
	}
	
	void MonthlyTab() {
		ChangeTabRankingColors(3);
		ReadjustRankingTabs(
			StaticData.scoreManager.getMonthlyUsers(),
			StaticData.scoreManager.getMonthlyScores(),
			StaticData.scoreManager.getMonthlyTotalScores()
		);
	}

	void FriendsTab() {
		ChangeTabFriendsColors(0);
		tabFriendsAdd.SetActive(false);
		tabFriendsList.SetActive(true);
	}

	/// <summary>
	/// Clears the outcome of the previous search before showing the add panel.
	/// </summary>
	void AddTab() {
		messageAdd.text = string.Empty;
		messageAdd.Commit();
		ChangeTabFriendsColors(1);
		tabFriendsAdd.SetActive(true);
		tabFriendsList.SetActive(false);
	}

	/// <summary>
	/// Builds three column strings line by line so that row i of users, scores and ranks lines up.
	/// The scores and totalScores lists must be at least as long as users. The current user's name
	/// and score are wrapped in dark gray and then reset to black. The rank column comes from the
	/// all-time total score, not the score for the period.
	/// </summary>
	void ReadjustRankingTabs(List<string> users,List<int> scores,List<int> totalScores) {
		string usersString = StaticData.colorBlack;
		string scoresString = StaticData.colorBlack;
		string rankingsString = string.Empty;
		for(int i=0;i<users.Count;i++) {
			// Positions 1 to 9 get the padding; from the 10th entry, which has a two-digit number,
			// it is dropped.
			if(i+1<10) {
				usersString+="   "; //Espaços pois a fonte não está com espacejamento bom
			}
			if(users[i] == StaticData.user.getUser()) {
				usersString+=StaticData.colorDarkGray+(i+1)+". "+users[i]+StaticData.colorBlack+"\n";
				scoresString+=StaticData.colorDarkGray+scores[i].ToString()+StaticData.colorBlack+"\n";
			}else{
				usersString+=(i+1)+". "+users[i]+"\n";
				scoresString+=scores[i].ToString()+"\n";
			}
			string ranking = StaticData.rankingManager.getRanking(totalScores[i]);
			rankingsString+=StaticData.rankingManager.ColorizeRanking(ranking)+"\n";
		}
		usersText.text = usersString;
		usersText.Commit();
		rankingsText.text = rankingsString;
		rankingsText.Commit();
		scoresText.text = scoresString;
		scoresText.Commit();
	}
	#endregion

	#region friends
	/// <summary>
	/// Shows "Searching", sends the typed name to the friends manager and clears the input.
	/// UserAddNotFound and UserAddFound below overwrite the message with the outcome when they are
	/// called.
	/// </summary>
	void Add() {
		messageAdd.text = I2.Loc.ScriptLocalization.Get("Searching");
		messageAdd.Commit();
		StaticData.friendsManager.AddUser(usernameInput.Text);
		usernameInput.Text = string.Empty;
	}

	public void UserAddNotFound() {
		messageAdd.text = I2.Loc.ScriptLocalization.Get("User not found");
		messageAdd.Commit();
	}

	public void UserAddFound() {
		messageAdd.text = I2.Loc.ScriptLocalization.Get("Request sent");
		messageAdd.Commit();
	}

	/// <summary>
	/// Redraws only the friends text once a second so the online and busy colours follow Photon's
	/// friend status; the buttons are left alone.
	/// </summary>
	IEnumerator LoopListFriends() {
		ReadjustFriendsTabs(false);
		yield return new WaitForSeconds(1);
		StartCoroutine(LoopListFriends());
	}

	/// <summary>
	/// Writes friend requests, then friends, then sent invitations, one line each, and lays the
	/// buttons out in the same order so each row's buttons sit beside its text line. Each id list
	/// must match its name list in length and order.
	/// </summary>
	public void ReadjustFriendsTabs(bool shouldRecreateButtons) {
		string content = StaticData.colorBlack;
		List<string> requestsUsers = StaticData.friendsManager.getRequestsUsers();
		List<int> requestsIds = StaticData.friendsManager.getRequestsIds();
		
		List<string> friendsUsers = StaticData.friendsManager.getFriendsUsers();
		List<int> friendsIds = StaticData.friendsManager.getFriendsIds();

		List<string> invitedUsers = StaticData.friendsManager.getInvitedUsers();
		List<int> invitedIds = StaticData.friendsManager.getInvitedIds();

		

		for(int i=0;i<requestsUsers.Count;i++) {
			content += StaticData.colorUserRequest+requestsUsers[i]+"\n";
		}

		for(int i=0;i<friendsUsers.Count;i++) {
			
			bool isOnline = false;
			bool isBusy = false;
			// A friend counts as online when connected and not in a room, and as busy when in a
			// room. Every friend shows as offline while Photon has no friend data or while this
			// client is itself in a room.
			if(PhotonNetwork.Friends != null) {
				if(PhotonNetwork.room == null) {		
					foreach(FriendInfo f in PhotonNetwork.Friends) {
						if(f.Name == friendsUsers[i]) {
							if(f.IsOnline && !f.IsInRoom) {
								isOnline = true;
								break;
							}else if(f.IsInRoom) {
								isBusy = true;
								break;
							}
						}
					}
				}
			}
			if(isOnline) {
				content += StaticData.colorOnline+friendsUsers[i]+"\n";
			} else if (isBusy) {
				content += StaticData.colorBusy+friendsUsers[i]+"\n";
			} else {
				content += StaticData.colorOffline+friendsUsers[i]+"\n";
			}
		}
			
		for(int i=0;i<invitedUsers.Count;i++) {
			content += StaticData.colorUserInvitation+invitedUsers[i]+"\n";
		}

		friendsText.text = content;
		friendsText.Commit();

		// Destroys every object tagged FriendsButton, then instantiates new buttons. The first
		// column sits at waypointButton1 and the second at waypointButton2, and each row is
		// shifted by -0.08, so row 3 sits 0.24 below the waypoints.
		if(shouldRecreateButtons) {
			int cont = 0;
			float distance = -0.08f;

			GameObject[] copyItems = GameObject.FindGameObjectsWithTag("FriendsButton");
			foreach(GameObject g in copyItems) {
				Destroy(g);
			}

			// A request row gets accept in the first column and reject in the second; both use the
			// same row offset before cont advances.
			for(int i=0;i<requestsUsers.Count;i++) {
				GameObject go1 = (GameObject) Instantiate(friendButtonPrefab,waypointButton1.position,waypointButton1.rotation);
				go1.transform.parent = tabFriendsList.transform;
				go1.transform.Translate(0,distance*cont,0);
				FriendButton b1 = go1.GetComponent<FriendButton>();
				b1.SetButton(requestsIds[i], requestsUsers[i], FriendButton.ButtonType.AcceptFriend);

				GameObject go2 = (GameObject) Instantiate(friendButtonPrefab,waypointButton2.position,waypointButton2.rotation);
				go2.transform.parent = tabFriendsList.transform;
				go2.transform.Translate(0,distance*cont,0);
				FriendButton b2 = go2.GetComponent<FriendButton>();
				b2.SetButton(requestsIds[i], requestsUsers[i], FriendButton.ButtonType.RejectFriend);
				cont++;
			}

			for(int i=0;i<friendsUsers.Count;i++) {
				GameObject go1 = (GameObject) Instantiate(friendButtonPrefab,waypointButton1.position,waypointButton1.rotation);
				go1.transform.parent = tabFriendsList.transform;
				go1.transform.Translate(0,distance*cont,0);
				FriendButton b1 = go1.GetComponent<FriendButton>();
				// The first button shows CancelChallenge for the friend we challenged. It shows
				// AcceptFight when a listed room's invite equals our name and its name equals the
				// friend's, compared after lowercasing and trimming, which matches how Challenge
				// names rooms. Otherwise it shows Challenge.
				if(friendsUsers[i] == challengedPlayer) {
					b1.SetButton(friendsIds[i], friendsUsers[i], FriendButton.ButtonType.CancelChallenge);
				}else{
					if(PhotonNetwork.GetRoomList() != null) {
						bool inchallenge = false;
						foreach(RoomInfo room in PhotonNetwork.GetRoomList()) {
							// Reads "invite" on every listed room, which the rooms created by this
							// class always set.
							if(room.customProperties["invite"].ToString().ToLower().Trim() == PhotonNetwork.playerName.ToLower().Trim()) {
								if(friendsUsers[i].ToLower().Trim() == room.name.ToLower().Trim()) {
									b1.SetButton(friendsIds[i], friendsUsers[i], FriendButton.ButtonType.AcceptFight);
									inchallenge = true;
									break;
								}
							}
						}
						if(!inchallenge) {
							b1.SetButton(friendsIds[i], friendsUsers[i], FriendButton.ButtonType.Challenge);
						}
					}else{
						b1.SetButton(friendsIds[i], friendsUsers[i], FriendButton.ButtonType.Challenge);
					}
				}
				

				GameObject go2 = (GameObject) Instantiate(friendButtonPrefab,waypointButton2.position,waypointButton2.rotation);
				go2.transform.parent = tabFriendsList.transform;
				go2.transform.Translate(0,distance*cont,0);
				FriendButton b2 = go2.GetComponent<FriendButton>();
				b2.SetButton(friendsIds[i], friendsUsers[i], FriendButton.ButtonType.RemoveFriend);
				cont++;
			}

			// Sent invitations get only the second-column button, used to withdraw them.
			for(int i=0;i<invitedUsers.Count;i++) {
				content += StaticData.colorUserInvitation+invitedUsers[i]+"\n";

				GameObject go2 = (GameObject) Instantiate(friendButtonPrefab,waypointButton2.position,waypointButton2.rotation);
				go2.transform.parent = tabFriendsList.transform;
				go2.transform.Translate(0,distance*cont,0);
				FriendButton b2 = go2.GetComponent<FriendButton>();
				b2.SetButton(invitedIds[i], invitedUsers[i], FriendButton.ButtonType.RemoveInvitation);
				cont++;
			}
			
			friendsText.text = content;
			friendsText.Commit();
		}
	}

	/// <summary>
	/// Hosts a room named after this player with invite set to the friend's name and exposed to the
	/// lobby. The friend's ReadjustFriendsTabs can then find it and show AcceptFight. Recording
	/// challengedPlayer turns our own button for that friend into CancelChallenge.
	/// </summary>
	public void Challenge(string player) {
		Hashtable _ht;
		_ht = new Hashtable();
		_ht["invite"] = player;

		string[] _strLobbyProps;
		_strLobbyProps = new string[1];
		_strLobbyProps[0] = "invite";
		challengedPlayer = player;
		PhotonNetwork.CreateRoom(PhotonNetwork.playerName, true, true, 2, _ht, _strLobbyProps);
		StaticData.friendsManager.UpdateFriends();
	}

	/// <summary>
	/// Joins the challenger's room by name, which is the challenger's player name. OnJoinedRoom
	/// then sees 2 players and fires ServerAccepted.
	/// </summary>
	public void AcceptFight(string player) {
		PhotonNetwork.JoinRoom(player);
	}
	#endregion

	/// <summary>
	/// Each frame it refreshes the ping and player counts, shows the first ranking once it arrives,
	/// plays the waiting-room sound, enforces the search timeout and slides the buttons.
	/// </summary>
	void Update() {
		int ping = PhotonNetwork.GetPing();
		
		int playersOnline = PhotonNetwork.countOfPlayers;
		int playersInLobby = PhotonNetwork.countOfPlayersOnMaster-1;
		int playersWaiting = 0;
		
		// A room with exactly one player is a host waiting for an opponent; challenge rooms are
		// counted too.
		foreach (RoomInfo game in PhotonNetwork.GetRoomList()){
			if(game.playerCount == 1)
				playersWaiting++;
		}
		
		// Under 100 ms is green, 100 to 199 is orange and 200 or more is red; for example, a ping
		// of 150 shows orange.
		if(ping < 100) {
			userPing.text = StaticData.colorGreen;
		}else if(ping < 200) {
			userPing.text = StaticData.colorOrange;
		}else{
			userPing.text = StaticData.colorRed;
		}
		userPing.text += PhotonNetwork.GetPing();
		userPing.Commit();

		if(StaticData.scoreManager!=null && StaticData.scoreManager.getGlobalUsers().Count>0 && isWaitingForRanking) {
			isWaitingForRanking = false;
			GlobalTab();
		}

		if(PhotonNetwork.connectionState == ConnectionState.Connected) {
			countOfPlayers.text = playersOnline.ToString();
			if(playersWaiting == 0) {
				countOfAvailablePlayer.text = StaticData.colorBlack;
			}else{
				countOfAvailablePlayer.text = StaticData.colorGreen;
			}
			// Shows waiting/total, with the waiting count green when it is nonzero. The total is
			// the master-server count minus one plus the waiting rooms. For example, 3 on the
			// master with 1 waiting room gives "1/3".
			countOfAvailablePlayer.text += playersWaiting+StaticData.colorBlack+"/"+StaticData.colorBlack+(playersInLobby+playersWaiting);
			countOfAvailablePlayer.Commit();
			countOfPlayers.Commit();
			
			if(playersWaiting>0 && !playedTurnSound) {
				playedTurnSound = true;
				StaticData.audioManager.PlayTurn1();
			}else if(playersWaiting == 0) {
				playedTurnSound = false;
			}
		}
		
		//Update counting if is searching
		if(isLookingForARoom && timeEnteredOnTheRoom + timeToCountAfterEntered < Time.timeSinceLevelLoad) {
			// The timeout has passed. The client leaves only if it is still alone in its room, so
			// a room that filled meanwhile is kept.
			message.text = I2.Loc.ScriptLocalization.Get("No players found");
			message.Commit();
			isLookingForARoom = false;
			if(PhotonNetwork.room!=null && PhotonNetwork.room.playerCount==1) {
				PhotonNetwork.LeaveRoom();
			}
			
		}
		
		//Moves buttons
		if(rankedMatchButton.gameObject.activeSelf) {
			if(isLookingForARoom){
				// Lerp with Time.deltaTime*3 moves each button a fraction of its remaining
				// distance every frame, about 5% per frame at 60 fps, so the movement eases out.
				rankedMatchButton.gameObject.transform.position = Vector3.Lerp(rankedMatchButton.gameObject.transform.position,buttonHidePos.position,Time.deltaTime*3);
				cancelButton.gameObject.transform.position = Vector3.Lerp(cancelButton.gameObject.transform.position,buttonShowPos.position,Time.deltaTime*3);
			}else{
				rankedMatchButton.gameObject.transform.position = Vector3.Lerp(rankedMatchButton.gameObject.transform.position,buttonShowPos.position,Time.deltaTime*3);
				cancelButton.gameObject.transform.position = Vector3.Lerp(cancelButton.gameObject.transform.position,buttonHidePos.position,Time.deltaTime*3);
			}
		}
	}
}
