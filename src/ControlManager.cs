/*
 * Runs one turn-based football match, single-player against the AI or two-player over Photon, in
 * which pieces are kicked by dragging away from them and releasing. Awake and Start load the field
 * and team textures and register this instance in StaticData, then the StartDelay coroutine waits
 * for the opponent, spawns the networked ball and pieces, and opens input. Each frame Update runs
 * the turn timers, the single-player AI and the drag-to-kick input. A kick or an expired timer
 * calls UsedTurn, which charges one play to turnOwner; when this side's plays reach zero,
 * ChangeTurn waits for motion to stop and calls Player1Turn or Player2Turn both locally and by
 * RPC. Goals lock input, zero both play counts and let ResetBigTurn hand the kickoff to the side
 * that conceded, while PassBigTurn counts down the big turns and ends the match when none are
 * left.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ControlManager : Photon.MonoBehaviour {

	public Camera mainCamera;
	/// <summary>
	/// Blocks new piece selection in Update while true. It starts true and is set during goals, AI
	/// kicks and the finish, and also when the last play of a turn is picked up.
	/// </summary>
	public bool isLocked = true;
	/// <summary>
	/// Piece currently held by the pointer, from mouse-down until release; while it is non-null
	/// Update redraws the aiming dots every frame.
	/// </summary>
	private GameObject selectedButton;
	private GameObject duplicatedButton;

	public GameObject selectedPlayer;

	/// <summary>
	/// Plays left in the current turn. After Player1Turn or Player2Turn only the owner's count is
	/// non-zero, and a goal sets both to zero.
	/// </summary>
	public int goalsPlayer1;
	public int goalsPlayer2;

	public int turnsPlayer1;
	public int turnsPlayer2;

	/// <summary>
	/// Side this client controls and the opposing side, assigned in StartDelay; in single-player
	/// the human is always Player1.
	/// </summary>
	public GoalDetect.Player player;
	public GoalDetect.Player enemy;

	/// <summary>
	/// Side whose turn it is; play starts with Player1, which on the network is always the master
	/// client.
	/// </summary>
	public GoalDetect.Player turnOwner = GoalDetect.Player.Player1;

	/// <summary>
	/// In multiplayer StartDelay fills this with 20 pieces spawned by this client: indices 0-9 from
	/// "botao2" and 10-19 from "botao1". ResetPlayers and the copy helpers depend on that order.
	/// </summary>
	public List<GameObject> myPlayers = new List<GameObject>();

	/// <summary>
	/// Pieces spawned by the other client, with their Rigidbody removed so they only show
	/// positions; in single-player these are the AI's pieces passed to ButtonAI.
	/// </summary>
	public List<GameObject> enemyPlayers = new List<GameObject>();

	public GameObject myBall;
	public GameObject enemyBall;

	/// <summary>
	/// Tag of the pieces this client may pick up; "-" matches no piece until StartDelay assigns the
	/// real tag.
	/// </summary>
	private string playerTag = "-";

	public WaypointOut waypointOut;

	public Texture2D player1Texture;
	public Texture2D player2Texture;

	public CameraPathBezierAnimator finishAnimation;

	public List<Transform> goalPositionsForAI = new List<Transform>();

	public tk2dClippedSprite player1Timer;
	public tk2dClippedSprite player2Timer;

	/// <summary>
	/// A timer counts only while its flag is set; timer1 and timer2 hold absolute deadlines in
	/// Time.timeSinceLevelLoad, not remaining seconds.
	/// </summary>
	private bool timer1Active;
	private bool timer2Active;

	private float timer1;
	private float timer2;

	public GameObject campoModel;

	/// <summary>
	/// Big turns left; PassBigTurn decrements it on each turn change and ends the match when it is
	/// already zero.
	/// </summary>
	public int turns;

	/// <summary>
	/// Reads match settings before Start runs: the field name and, on the network, the opponent's
	/// profile. Player1 begins with a full turn of plays.
	/// </summary>
	void Awake(){
		string field = "";

		turnsPlayer1 = StaticData.playsForTurn;
		turnsPlayer2 = 0;

		if(Application.loadedLevelName == "multiplayer"){

			ExitGames.Client.Photon.Hashtable myHash = PhotonNetwork.player.customProperties;
			// Indexing otherPlayers[0] requires another player to be in the room already.
			ExitGames.Client.Photon.Hashtable enemyHash = PhotonNetwork.otherPlayers[0].customProperties;

			field = myHash["field"].ToString();

			// The opponent's id, score, coins and formation are parsed from strings, so int.Parse
			// throws if any property is not numeric.
			StaticData.enemy = new User(
				int.Parse(enemyHash["id"].ToString()),
				enemyHash["user"].ToString(),
				int.Parse(enemyHash["score"].ToString()),
				int.Parse(enemyHash["coins"].ToString())
			);
			StaticData.enemy.formation = int.Parse(enemyHash["formation"].ToString());
		}
		else{
			field = StaticData.singleplayerField;
		}

		// Loads "fields/<name>" from Resources; if no such texture exists Resources.Load returns
		// null and the field has no texture.
		campoModel.renderer.material.mainTexture = (Texture2D)Resources.Load("fields/" + field, typeof(Texture2D));

		turns = StaticData.totalTurns;

	}

	/// <summary>
	/// Registers this instance as StaticData.controlManager and decides whether the match can award
	/// points.
	/// </summary>
	void Start () {

		StaticData.controlManager = this;
		StaticData.hudManager.DisableSettingsButton();

		if(Application.loadedLevelName == "multiplayer"){

			StaticData.hudManager.DisableSettingsButton();

			// Only a room whose "invite" property trims to empty awards points, e.g. "  " counts
			// as empty and gives points, while any non-blank value does not.
			if(PhotonNetwork.room.customProperties["invite"].ToString().ToLower().Trim().Length == 0){
				StaticData.canReceivePoints = true;
			}
			else{
				StaticData.canReceivePoints = false;
			}
		}
		else{
			// Single-player anchor for the AI goalkeeper, shifted 0.02 on z; VerifyAI passes it to
			// GoalKeeperAI.GetNextPosition.
			goalKeeperCenter = StaticData.goalkeeperManager.goalKeeper2.transform.position;
			goalKeeperCenter.z += 0.02f;
			StaticData.canReceivePoints = false;
		}

		if(Application.loadedLevelName == "multiplayer"){

			// Restarts dispatch of incoming Photon messages so queued instantiations and RPCs
			// reach this scene.
			PhotonNetwork.isMessageQueueRunning = true;

			ExitGames.Client.Photon.Hashtable myHash = PhotonNetwork.player.customProperties;
			// Publishes onfield=true; the opponent's StartDelay polls this property before it
			// starts the match.
			myHash["onfield"] = "true";

			PhotonNetwork.player.SetCustomProperties(myHash);

			// The master closes the room to new players. Because the master plays Player1, its own
			// team texture becomes player1Texture, and the non-master swaps the mapping so both
			// clients paint each team the same way.
			if(PhotonNetwork.player.isMasterClient){
				PhotonNetwork.room.open = false;

				ExitGames.Client.Photon.Hashtable myHash2 = PhotonNetwork.player.customProperties;
				ExitGames.Client.Photon.Hashtable enemyHash = PhotonNetwork.otherPlayers[0].customProperties;

				player1Texture = (Texture2D)Resources.Load("selecoes/" + myHash2["team"], typeof(Texture2D));
				player2Texture = (Texture2D)Resources.Load("selecoes/" + enemyHash["team"], typeof(Texture2D));

			}
			else{
				ExitGames.Client.Photon.Hashtable myHash2 = PhotonNetwork.player.customProperties;
				ExitGames.Client.Photon.Hashtable enemyHash = PhotonNetwork.otherPlayers[0].customProperties;

				player1Texture = (Texture2D)Resources.Load("selecoes/" + enemyHash["team"], typeof(Texture2D));
				player2Texture = (Texture2D)Resources.Load("selecoes/" + myHash2["team"], typeof(Texture2D));
			}
		}
		else{
			player1Texture = (Texture2D)Resources.Load("selecoes/" + StaticData.singleplayerTeam1, typeof(Texture2D));
			player2Texture = (Texture2D)Resources.Load("selecoes/" + StaticData.singleplayerTeam2, typeof(Texture2D));

			// Single-player pieces already exist in the scene and are painted by tag here;
			// networked pieces are painted as they arrive in OnPhotonInstantiate.
			GameObject [] buttons = GameObject.FindGameObjectsWithTag("ButtonPlayer1");
			foreach(GameObject button in buttons){
				button.renderer.material.mainTexture = player1Texture;
			}

			buttons = GameObject.FindGameObjectsWithTag("ButtonPlayer2");
			foreach(GameObject button in buttons){
				button.renderer.material.mainTexture = player2Texture;
			}

			GameObject.FindGameObjectWithTag("Goalkeeper1").renderer.material.mainTexture = player1Texture;
			GameObject.FindGameObjectWithTag("Goalkeeper2").renderer.material.mainTexture = player2Texture;

		}

		// Setup continues in StartDelay; meanwhile the camera is perspective with a far plane of
		// 10, and StartDelay switches it to orthographic once it reaches the top-down pose.
		StartCoroutine(StartDelay());

		mainCamera.orthographic = false;
		mainCamera.farClipPlane = 10f;
		mainCamera.nearClipPlane = 0.2f;
	}

	/// <summary>
	/// Registers a network-spawned piece in the specials lists by its tag and paints it with that
	/// team's texture.
	/// </summary>
	public void OnPhotonInstantiate(PhotonMessageInfo info, GameObject obj){

		if(obj.tag == "ButtonPlayer1"){
			StaticData.specialsManager.player1Buttons.Add(obj);
			obj.renderer.material.mainTexture = player1Texture;
		}
		else if(obj.tag == "ButtonPlayer2"){
			StaticData.specialsManager.player2Buttons.Add(obj);
			obj.renderer.material.mainTexture = player2Texture;
		}

		// Copies spawned by the other client lose their Rigidbody so physics runs only on the
		// owner's copies. The master hides them because the master starts as turn owner with its
		// own copies visible.
		if(info.sender != PhotonNetwork.player){
			Destroy(obj.GetComponent<Rigidbody>());
			enemyPlayers.Add(obj);

			if(PhotonNetwork.player.isMasterClient){
				obj.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Same handling for the opponent's ball: no physics, hidden on the master at kickoff.
	/// </summary>
	public void OnPhotonInstantiateBall(GameObject obj){

		Destroy(obj.GetComponent<Rigidbody>());
		enemyBall = obj;

		if(PhotonNetwork.player.isMasterClient){
			obj.SetActive(false);
		}
	}

	/// <summary>
	/// Ordered startup: wait for the opponent, show the turn count, spawn the ball and pieces,
	/// place everything, wait for the camera, then open input.
	/// </summary>
	IEnumerator StartDelay(){

		string isOpponentOnField = "false";

		if(Application.loadedLevelName == "multiplayer"){
			// Polls every 0.2 s and shows the waiting message until the opponent's onfield
			// property reads "true".
			while(isOpponentOnField == "false"){
				ExitGames.Client.Photon.Hashtable hash = PhotonNetwork.otherPlayers[0].customProperties;
				isOpponentOnField = hash["onfield"].ToString();
				if(isOpponentOnField == "true"){
					StaticData.hudManager.SetMessage(string.Empty);
				}
				else{
					StaticData.hudManager.SetMessage(I2.Loc.ScriptLocalization.Get("WAITING FOR OPPONENT"));
					yield return new WaitForSeconds(0.2f);
				}
			}
		}

		StaticData.hudManager.SetTurns(turns);

		yield return new WaitForSeconds(0.1f);
		StaticData.Verify();
		StaticData.hudManager.EnableSettingsButton();
		StaticData.tacticalManager.UpdateFormation();

		if(Application.loadedLevelName == "multiplayer"){
			
			if(PhotonNetwork.player.isMasterClient){
				playerTag = "ButtonPlayer1";
				player = GoalDetect.Player.Player1;
				enemy = GoalDetect.Player.Player2;
				// Each client spawns its own ball at this object's position; the non-master hides
				// it because Player1 moves first.
				myBall = PhotonNetwork.Instantiate("bola", transform.position, transform.rotation, 0);
			}
			else{
				playerTag = "ButtonPlayer2";
				player = GoalDetect.Player.Player2;
				enemy = GoalDetect.Player.Player1;
				myBall = PhotonNetwork.Instantiate("bola", transform.position, transform.rotation, 0);
				myBall.SetActive(false);
			}
		}
		else{
			player = GoalDetect.Player.Player1;
			enemy = GoalDetect.Player.Player2;
			playerTag = "ButtonPlayer1";
		}

		// myBall must be set by this point; in single-player it comes from the scene, not from
		// PhotonNetwork.Instantiate.
		myBall.GetComponent<GA_Tracker>().TrackTarget = true;

		if(Application.loadedLevelName == "multiplayer"){

			// Both clients spawn the same ten "botao2" and then ten "botao1", and CopyEnemyToMine
			// and CopyMineToEnemy pair myPlayers with enemyPlayers by index, so this spawn order
			// must stay identical on both sides.
			string btName1 = "botao2";
			string btName2 = "botao1";

			for(int i = 0; i < 10; i++){
				GameObject newPlayer = PhotonNetwork.Instantiate(btName1, Vector3.zero, Quaternion.identity, 0);
				myPlayers.Add(newPlayer);

				if(!PhotonNetwork.player.isMasterClient){
					newPlayer.SetActive(false);
				}
			}


			for(int i = 0; i < 10; i++){
				GameObject newPlayer = PhotonNetwork.Instantiate(btName2, Vector3.zero, Quaternion.identity, 0);
				myPlayers.Add(newPlayer);

				if(!PhotonNetwork.player.isMasterClient){
					newPlayer.SetActive(false);
				}
			}


		}

		ResetPositions();

		StaticData.goalkeeperManager.StartGoalkeepers();

		// Compares the camera's Euler angles exactly, so the wait ends only once the camera
		// animation lands at precisely x=90 and y=90.
		while(mainCamera.transform.rotation.eulerAngles.x != 90 || mainCamera.transform.rotation.eulerAngles.y != 90){
			yield return new WaitForSeconds(0.1f);
		}

		// Only the Player1 client plays the whistle and forwards it by RPC, so each client hears
		// it once.
		if(player == GoalDetect.Player.Player1){
			StaticData.audioManager.PlayWhistle();
			if(Application.loadedLevelName == "multiplayer"){
				StaticData.audioManager.photonView.RPC("PlayWhistle", PhotonTargets.Others);
			}
		}
		
		
		// Player1's first timer is armed before input opens, and the camera switches to the tight
		// orthographic view used during play.
		AICanPlay = true;
		timer1 = Time.timeSinceLevelLoad + StaticData.turnTime;
		timer1Active = true;

		mainCamera.orthographic = true;
		mainCamera.farClipPlane = 1.8f;
		mainCamera.nearClipPlane = 0.1f;

		UpdateTurns();
		isLocked = false;
		// Specials become available 2 s after play opens.
		yield return new WaitForSeconds(2);

		StaticData.specialsManager.EnableSpecials();
	}

	/// <summary>
	/// These four helpers act only in multiplayer. They swap which set of copies is visible, so the
	/// turn owner shows its simulated copies and the other client shows the remote ones.
	/// </summary>
	private void DisableMyPlayers(){
		if(Application.loadedLevelName == "multiplayer"){
			myBall.SetActive(false);

			foreach(GameObject playerObj in myPlayers){
				playerObj.SetActive(false);
			}
		}
	}

	private void DisableEnemyPlayers(){
		if(Application.loadedLevelName == "multiplayer"){
			enemyBall.SetActive(false);

			foreach(GameObject playerObj in enemyPlayers){
				playerObj.SetActive(false);
			}
		}
	}

	private void EnableMyPlayers(){
		if(Application.loadedLevelName == "multiplayer"){
			myBall.SetActive(true);

			foreach(GameObject playerObj in myPlayers){
				playerObj.SetActive(true);
			}
		}
	}

	private void EnableEnemyPlayers(){
		if(Application.loadedLevelName == "multiplayer"){
			enemyBall.SetActive(true);

			foreach(GameObject playerObj in enemyPlayers){
				playerObj.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Runs the goal for the scoring side locally and sends the same RPC to the other client so
	/// both scores advance; the isGoal guard inside makes any repeat a no-op.
	/// </summary>
	public void Goal(GoalDetect.Player player){
		if(player == GoalDetect.Player.Player1){
			GoalP1();

			if(Application.loadedLevelName == "multiplayer"){
				photonView.RPC("GoalP1", PhotonTargets.Others);
			}
		}
		else{
			GoalP2();

			if(Application.loadedLevelName == "multiplayer"){
				photonView.RPC("GoalP2", PhotonTargets.Others);
			}
		}
	}

	/// <summary>
	/// Updates the HUD here and mirrors the same call on the other client by RPC.
	/// </summary>
	public void AddToqueTime1(){
			
		addToqueHudTime1();

		if(Application.loadedLevelName == "multiplayer"){
			photonView.RPC("addToqueHudTime1", PhotonTargets.Others);
		}
	}

	public void AddToqueTime2(){

		addToqueHudTime2();

		if(Application.loadedLevelName == "multiplayer"){
			photonView.RPC("addToqueHudTime2", PhotonTargets.Others);
		}
	}

	[RPC]
	private void addToqueHudTime1(){
		StaticData.hudManager.addToqueTime1();
	}

	[RPC]
	private void addToqueHudTime2(){
		StaticData.hudManager.addToqueTime2();
	}

	public bool isZoomInForce;

	public CameraZoom cameraZoom;

	/// <summary>
	/// Forces the camera zoom and records it in isZoomInForce until CancelZoomInForced clears it.
	/// </summary>
	[RPC]
	public void ForceZoomIn(){
		cameraZoom.ForceZoomIn();
		isZoomInForce = true;
	}

	[RPC]
	public void CancelZoomInForced(){
		isZoomInForce = false;
		cameraZoom.CancelZoomInForced();
	}

	/// <summary>
	/// An argument of 1 means Player1 and any other value means Player2. Adds two plays, e.g. 3
	/// becomes 5, and refreshes the HUD.
	/// </summary>
	[RPC]
	public void AddTurn(int player){

		if(player == 1){	// player 1
			turnsPlayer1 += 2;

			UpdateTurns();
		}
		else{	// player 2
			turnsPlayer2 += 2;

			UpdateTurns();
		}
	}

	/// <summary>
	/// Takes two plays with no clamp, so a count of 1 becomes -1.
	/// </summary>
	[RPC]
	public void RemTurn(int player){
		if(player == 1){	// player 1
			turnsPlayer1 -= 2;

			UpdateTurns();
		}
		else{	// player 2
			turnsPlayer2 -= 2;

			UpdateTurns();
		}
	}

	/// <summary>
	/// Ignored while StaticData.isGoal is set, so a second detection of the same goal does nothing
	/// until ResetBigTurn clears the flag.
	/// </summary>
	[RPC]
	public void GoalP1(){

		if(!StaticData.isGoal){

			if(Application.loadedLevelName == "multiplayer"){
				StaticData.audioManager.photonView.RPC("PlayGoal", PhotonTargets.All);
			}
			else{
				StaticData.audioManager.PlayGoal();
			}

			isLocked = true;
			StaticData.isGoal = true;
			StaticData.hudManager.ShowGoal();
			timer1Active = false;
			timer2Active = false;

			goalsPlayer1++;

			// Zeroing both counts stops CalculateTimers and releases any held piece in Update
			// until the next turn refills them.
			turnsPlayer1 = 0;
			turnsPlayer2 = 0;

			StaticData.hudManager.SetPlayerGoals(GoalDetect.Player.Player1, goalsPlayer1);
			UpdateTurns();

			// Player1 scored, so ResetBigTurn gives the kickoff to Player2.
			StartCoroutine(ResetBigTurn(GoalDetect.Player.Player1));
		}

	}

	[RPC]
	public void GoalP2(){

		if(!StaticData.isGoal){

			if(Application.loadedLevelName == "multiplayer"){
				StaticData.audioManager.photonView.RPC("PlayGoal", PhotonTargets.All);
			}
			else{
				StaticData.audioManager.PlayGoal();
			}

			isLocked = true;
			StaticData.isGoal = true;
			StaticData.hudManager.ShowGoal();
			goalsPlayer2++;
			timer1Active = false;
			timer2Active = false;

			turnsPlayer1 = 0;
			turnsPlayer2 = 0;

			StaticData.hudManager.SetPlayerGoals(GoalDetect.Player.Player2, goalsPlayer2);
			UpdateTurns();

			StartCoroutine(ResetBigTurn(GoalDetect.Player.Player2));
		}
		
	}

	/// <summary>
	/// Shows the goal banner for 5 s, gives the turn to the side that conceded, then 1 s later puts
	/// everything back and clears isGoal. Player1Turn and Player2Turn see isGoal still true, so
	/// they redo the visibility swap even when turnOwner already matches.
	/// </summary>
	IEnumerator ResetBigTurn(GoalDetect.Player player){
		

		yield return new WaitForSeconds(5);

		StaticData.hudManager.HideGoal();

		if(player == GoalDetect.Player.Player1){
			Player2Turn();
		}
		else{
			Player1Turn();
		}

		yield return new WaitForSeconds(1);

		ResetPositions();

		StaticData.isGoal = false;
		
	}

	/// <summary>
	/// Places pieces on the formation slots by index and stops their motion; each list must hold at
	/// least as many pieces as the formation has slots.
	/// </summary>
	public void ResetPlayers(){

		StaticData.goalkeeperManager.ResetGoalKeeperPositions();

		if(Application.loadedLevelName == "singleplayer"){
			for(int i = 0; i < StaticData.tacticalManager.GetMyFormation().Count; i++){
				myPlayers[i].transform.position = StaticData.tacticalManager.GetMyFormation()[i].transform.position;
				myPlayers[i].transform.rotation = StaticData.tacticalManager.GetMyFormation()[i].transform.rotation;
				myPlayers[i].rigidbody.isKinematic = false;
				myPlayers[i].rigidbody.velocity = Vector3.zero;
				myPlayers[i].rigidbody.angularVelocity = Vector3.zero;
			}
				
			for(int i = 0; i < StaticData.tacticalManager.GetEnemyFormation().Count; i++){
				enemyPlayers[i].transform.position = StaticData.tacticalManager.GetEnemyFormation()[i].transform.position;
				enemyPlayers[i].transform.rotation = StaticData.tacticalManager.GetEnemyFormation()[i].transform.rotation;
				enemyPlayers[i].rigidbody.isKinematic = false;
				enemyPlayers[i].rigidbody.velocity = Vector3.zero;
				enemyPlayers[i].rigidbody.angularVelocity = Vector3.zero;
			}
		}
		else{

			// In multiplayer, pieces 0-9 use GetMyFormation on the master and GetEnemyFormation
			// otherwise, and pieces 10-19 use the reverse.
			for(int i = 0; i < StaticData.tacticalManager.GetMyFormation().Count; i++){
				if(PhotonNetwork.isMasterClient){
					myPlayers[i].transform.position = StaticData.tacticalManager.GetMyFormation()[i].transform.position;
					myPlayers[i].transform.rotation = StaticData.tacticalManager.GetMyFormation()[i].transform.rotation;
					myPlayers[i].rigidbody.isKinematic = false;
					myPlayers[i].rigidbody.velocity = Vector3.zero;
					myPlayers[i].rigidbody.angularVelocity = Vector3.zero;
				}
				else{
					myPlayers[i].transform.position = StaticData.tacticalManager.GetEnemyFormation()[i].transform.position;
					myPlayers[i].transform.rotation = StaticData.tacticalManager.GetEnemyFormation()[i].transform.rotation;
					myPlayers[i].rigidbody.isKinematic = false;
					myPlayers[i].rigidbody.velocity = Vector3.zero;
					myPlayers[i].rigidbody.angularVelocity = Vector3.zero;
				}
			}

			// The second half only gets position and rotation; its Rigidbody state is left as it
			// was.
			for(int i = 0; i < StaticData.tacticalManager.GetEnemyFormation().Count; i++){
				if(PhotonNetwork.isMasterClient){
					myPlayers[10 + i].transform.position = StaticData.tacticalManager.GetEnemyFormation()[i].transform.position;
					myPlayers[10 + i].transform.rotation = StaticData.tacticalManager.GetEnemyFormation()[i].transform.rotation;
				}
				else{
					myPlayers[10 + i].transform.position = StaticData.tacticalManager.GetMyFormation()[i].transform.position;
					myPlayers[10 + i].transform.rotation = StaticData.tacticalManager.GetMyFormation()[i].transform.rotation;
				}
			}
		}
	}

	/// <summary>
	/// Puts the ball back on this object's position, clears its motion, then resets the pieces.
	/// touchedBallAfterReset goes false so the next kick is checked by
	/// VerifyIfUserKickedBallOnFirstTurn.
	/// </summary>
	public void ResetPositions(){

		if(myBall != null){
			StaticData.touchedBallAfterReset = false;

			myBall.transform.position = transform.position;
			myBall.transform.rotation = transform.rotation;
			myBall.rigidbody.isKinematic = false;

			myBall.rigidbody.velocity = Vector3.zero;
			myBall.rigidbody.angularVelocity = Vector3.zero;
		}

		if(enemyBall != null){
			enemyBall.transform.position = transform.position;
			enemyBall.transform.rotation = transform.rotation;
		}

		ResetPlayers();

	}

	/// <summary>
	/// Charges the play to turnOwner rather than to the caller, so the local call and the RPC
	/// decrement the same side on both clients.
	/// </summary>
	[RPC]
	public void UsedTurn(){

		StaticData.specialsManager.FinishSpecial15();

		RemoveTurn(turnOwner);
	}

	/// <summary>
	/// Hides both timer bars and decrements the given side. If that side still has plays, its timer
	/// is re-armed. At zero the other side's timer starts, and only the turn owner's client runs
	/// ChangeTurn, because the other client receives the turn change by RPC. For example, Player1
	/// with 1 play kicks: 0, Player2's timer starts, and ChangeTurn starts unless a goal is
	/// pending.
	/// </summary>
	private void RemoveTurn(GoalDetect.Player pl){

		player1Timer.gameObject.SetActive(false);
		player2Timer.gameObject.SetActive(false);

		timer1Active = false;
		timer2Active = false;

		if(pl == GoalDetect.Player.Player1){
			turnsPlayer1--;
			UpdateTurns();

			if(turnsPlayer1 == 0 && player == turnOwner){
				timer2 = Time.timeSinceLevelLoad + StaticData.turnTime;
				timer2Active = true;

				if(!StaticData.isGoal){
					StartCoroutine(ChangeTurn());
				}
			}
			else if(turnsPlayer1 == 0){
				timer2 = Time.timeSinceLevelLoad + StaticData.turnTime;
				timer2Active = true;
			}
			else{
				timer1 = Time.timeSinceLevelLoad + StaticData.turnTime;
				timer1Active = true;
			}
		}
		else{
			turnsPlayer2--;
			UpdateTurns();

			if(turnsPlayer2 == 0 && player == turnOwner){
				timer1 = Time.timeSinceLevelLoad + StaticData.turnTime;
				timer1Active = true;

				if(!StaticData.isGoal){
					StartCoroutine(ChangeTurn());
				}
			}
			else if(turnsPlayer2 == 0){ // AI should stop playing, since user won't be able to play
				timer1 = Time.timeSinceLevelLoad + StaticData.turnTime;
				timer1Active = true;

				if(Application.loadedLevelName == "singleplayer"){
					StartCoroutine(ChangeTurn());
				}
			}
			else{
				timer2 = Time.timeSinceLevelLoad + StaticData.turnTime;
				timer2Active = true;
			}
		}
	}

	/// <summary>
	/// Pushes both play counts to the HUD; called after every change to them.
	/// </summary>
	private void UpdateTurns(){
		StaticData.hudManager.SetPlayerTurns(GoalDetect.Player.Player1, turnsPlayer1);
		StaticData.hudManager.SetPlayerTurns(GoalDetect.Player.Player2, turnsPlayer2);
	}

	/// <summary>
	/// Waits 0.5 s, then swaps the turn locally and by RPC once nothing is moving. While anything
	/// still moves it starts itself again, so it polls every 0.5 s. During a goal it does nothing,
	/// because ResetBigTurn hands over the turn.
	/// </summary>
	public IEnumerator ChangeTurn(){

		yield return new WaitForSeconds(0.5f);

		StaticData.playerWhoKicked = null;

		if(isEverythingStopped()){
			if(turnOwner == GoalDetect.Player.Player1){
				if(!StaticData.isGoal){
					Player2Turn();

					if(Application.loadedLevelName == "multiplayer"){
						photonView.RPC("Player2Turn", PhotonTargets.Others);
					}
				}
			}
			else{
				if(!StaticData.isGoal){
					Player1Turn();

					if(Application.loadedLevelName == "multiplayer"){
						photonView.RPC("Player1Turn", PhotonTargets.Others);
					}
				}
			}
		}
		else{
			StartCoroutine(ChangeTurn());
		}
	}

	/// <summary>
	/// Counts as stopped when every piece in myPlayers is at speed 0.1 or below and the ball at
	/// 0.05 or below; in multiplayer myPlayers holds all 20 locally simulated pieces.
	/// </summary>
	private bool isEverythingStopped(){
		bool isStopped = true;

		foreach(GameObject obj in myPlayers){
			if(obj.rigidbody.velocity.magnitude > 0.1f){
				isStopped = false;
			}
		}

		if(myBall.rigidbody.velocity.magnitude > 0.05f){
			isStopped = false;
		}
		
		return isStopped;
	}

	/// <summary>
	/// Used when this client takes the turn: its hidden copies jump to where the remote copies were
	/// shown, so physics resumes from the shared layout. Only the ball's velocity is zeroed here.
	/// </summary>
	private void CopyEnemyToMine(){

		if(Application.loadedLevelName == "multiplayer"){
			myBall.transform.position = enemyBall.transform.position;
			myBall.transform.rotation = enemyBall.transform.rotation;
			myBall.rigidbody.velocity = Vector3.zero;
			myBall.rigidbody.angularVelocity = Vector3.zero;

			for(int i = 0; i < enemyPlayers.Count; i++){
				myPlayers[i].transform.position = enemyPlayers[i].transform.position;
				myPlayers[i].transform.rotation = enemyPlayers[i].transform.rotation;
			}
		}
	}

	/// <summary>
	/// Used when this client gives up the turn: the remote copies start from where the local
	/// simulation left the pieces.
	/// </summary>
	private void CopyMineToEnemy(){

		if(Application.loadedLevelName == "multiplayer"){
			enemyBall.transform.position = myBall.transform.position;
			enemyBall.transform.rotation = myBall.transform.rotation;

			for(int i = 0; i < enemyPlayers.Count; i++){
				enemyPlayers[i].transform.position = myPlayers[i].transform.position;
				enemyPlayers[i].transform.rotation = myPlayers[i].transform.rotation;
			}
		}
	}

	/// <summary>
	/// Starts the finish camera path and the coroutine that returns to the menu.
	/// </summary>
	private void FinishAnimationPlay(){
		finishAnimation.Play();
		StartCoroutine(TimeAfterFinishGame());
	}

	private bool isFinished;

	/// <summary>
	/// Freezes timers, input and AI at once, then after 5 s leaves the room, removes this player's
	/// RPCs and loads the menu.
	/// </summary>
	IEnumerator TimeAfterFinishGame(){

		timer1Active = false;
		timer2Active = false;
		isLocked = true;
		AICanPlay = false;
		isFinished = true;

		yield return new WaitForSeconds(5);
		
		if(Application.loadedLevelName == "multiplayer"){
			PhotonNetwork.LeaveRoom();
			PhotonNetwork.RemoveRPCs(PhotonNetwork.player);
			PhotonNetwork.LoadLevel("mainmenu");
		}
		else{
			StaticData.loadingManager.LoadLevel("mainmenu");
		}
	}

	public GameObject dotPrefab;

	/// <summary>
	/// Runs at the start of every turn change. With turns = 2 the first change makes it 1, the
	/// second makes it 0, and the third finds 0 and ends the match. It also sets
	/// touchedBallAfterReset, which cancels the first-kick check until the next reset.
	/// </summary>
	private void PassBigTurn(){

		StaticData.touchedBallAfterReset = true;

		if(turns == 0){

			isFinished = true;

			mainCamera.orthographic = false;
			mainCamera.farClipPlane = 10f;
			mainCamera.nearClipPlane = 0.2f;

			FinishAnimationPlay();

			// Results are awarded only by the master in multiplayer, once for both users,
			// comparing the winning side with this client's side.
			if(goalsPlayer1 > goalsPlayer2){
				StaticData.hudManager.GameFinish(GoalDetect.Player.Player1);

				// Marca os pontos e descobre os vencedores
				if(Application.loadedLevelName == "multiplayer" && PhotonNetwork.isMasterClient){
					if(player == GoalDetect.Player.Player1){
						StaticData.coinsManager.UserWin(StaticData.user);
						StaticData.coinsManager.UserLose(StaticData.enemy);

						StaticData.scoreManager.UserWin(StaticData.user);
						StaticData.scoreManager.UserLose(StaticData.enemy);
					}
					else{
						StaticData.coinsManager.UserLose(StaticData.user);
						StaticData.coinsManager.UserWin(StaticData.enemy);

						StaticData.scoreManager.UserLose(StaticData.user);
						StaticData.scoreManager.UserWin(StaticData.enemy);
					}
				}

			}
			else if(goalsPlayer2 > goalsPlayer1){
				StaticData.hudManager.GameFinish(GoalDetect.Player.Player2);

				// Marca os pontos e descobre os vencedores
				if(Application.loadedLevelName == "multiplayer" && PhotonNetwork.isMasterClient){
					if(player == GoalDetect.Player.Player2){
						StaticData.coinsManager.UserWin(StaticData.user);
						StaticData.coinsManager.UserLose(StaticData.enemy);

						StaticData.scoreManager.UserWin(StaticData.user);
						StaticData.scoreManager.UserLose(StaticData.enemy);
					}
					else{
						StaticData.coinsManager.UserLose(StaticData.user);
						StaticData.coinsManager.UserWin(StaticData.enemy);

						StaticData.scoreManager.UserLose(StaticData.user);
						StaticData.scoreManager.UserWin(StaticData.enemy);
					}
				}

			}
			else{
				StaticData.hudManager.GameFinish(GoalDetect.Player.None);

				// Marca os pontos e descobre os vencedores
				if(Application.loadedLevelName == "multiplayer" && PhotonNetwork.isMasterClient){
					StaticData.coinsManager.UserDraw(StaticData.user);
					StaticData.coinsManager.UserDraw(StaticData.enemy);
					StaticData.scoreManager.UserDraw(StaticData.user);
					StaticData.scoreManager.UserDraw(StaticData.enemy);
				}
			}
		}
		else{
			turns--;
			StaticData.hudManager.SetTurns(turns);
		}

		// turnOwner still names the side that just finished, since Player1Turn and Player2Turn
		// update it after this call, so PlayTurn2 plays when the turn is leaving this client.
		if(turns > 0){
			if(turnOwner == player){ // sou eu
				StaticData.audioManager.PlayTurn2();
			}
			else{ // nao sou eu
				StaticData.audioManager.PlayTurn1();
			}
		}
	}

	/// <summary>
	/// Lets VerifyAI start an AIKick; it is cleared while a kick is pending and at the finish.
	/// </summary>
	private bool AICanPlay;

	/// <summary>
	/// RPC target and local call. The match may end inside PassBigTurn, in which case nothing else
	/// runs. Otherwise it refills Player1's plays and timer and, when the owner actually changes or
	/// a goal is pending, swaps which copies are visible.
	/// </summary>
	[RPC]
	void Player1Turn(){

		StaticData.playerWhoKicked = null;

		StaticData.specialsManager.BackEnemyTime();
		PassBigTurn();

		if(isFinished){
			return;
		}

		isLocked = false;
		turnsPlayer1 = StaticData.playsForTurn;
		turnsPlayer2 = 0;
		UpdateTurns();

		timer1 = Time.timeSinceLevelLoad + StaticData.turnTime;
		timer1Active = true;
		timer2Active = false;

		StaticData.isOut = false;

		// Player1 already owns the turn and no goal reset is pending, so the visible copies are
		// already correct.
		if(turnOwner == GoalDetect.Player.Player1 && StaticData.isGoal == false){
			return;
		}

		turnOwner = GoalDetect.Player.Player1;

		// The new owner first hides the remote copies and moves its own copies to their pose
		// before showing them.
		if(turnOwner == player){ // sou eu
			DisableEnemyPlayers();
			CopyEnemyToMine();
			EnableMyPlayers();
		}
		else{ // nao sou eu
			DisableMyPlayers();
			CopyMineToEnemy();
			EnableEnemyPlayers();
		}
	}

	[RPC]
	void Player2Turn(){

		StaticData.playerWhoKicked = null;

		StaticData.specialsManager.BackEnemyTime();
		PassBigTurn();

		if(isFinished){
			return;
		}

		turnsPlayer1 = 0;
		turnsPlayer2 = StaticData.playsForTurn;
		UpdateTurns();

		timer2 = Time.timeSinceLevelLoad + StaticData.turnTime;
		timer1Active = false;
		timer2Active = true;

		isLocked = false;
		AICanPlay = true;

		StaticData.isOut = false;

		if(turnOwner == GoalDetect.Player.Player2 && StaticData.isGoal == false){
			return;
		}

		turnOwner = GoalDetect.Player.Player2;

		if(turnOwner == player){ // sou eu
			DisableEnemyPlayers();
			CopyEnemyToMine();
			EnableMyPlayers();
		}
		else{ // nao sou eu
			EnableEnemyPlayers();
			CopyMineToEnemy();
			DisableMyPlayers();
		}
	}

	/// <summary>
	/// If the opponent leaves mid-match the remaining client takes the win; after the finish it
	/// simply returns to the menu.
	/// </summary>
	void OnPhotonPlayerDisconnected(PhotonPlayer player) {
		if(isFinished == false){
			StartCoroutine(PlayerDisconnected());
		}
		else{
			PhotonNetwork.LoadLevel("mainmenu");
		}
	}

	void OnDisconnectedFromPhoton(){
		StaticData.loadingManager.LoadLevel("mainmenu");
	}

	void OnLeftRoom(){
		StaticData.loadingManager.LoadLevel("mainmenu");
	}

	void OnFailedToConnectToPhoton(){
		StaticData.loadingManager.LoadLevel("mainmenu");
	}
		

	/// <summary>
	/// Runs on whichever client remains. It awards this user a win, marks the opponent as
	/// disconnected and records a "Disconnect" event, then returns to the menu after 5 s.
	/// </summary>
	IEnumerator PlayerDisconnected(){

		if(!isFinished){
			StaticData.coinsManager.UserWin(StaticData.user);
			StaticData.coinsManager.UserDisconnect(StaticData.enemy);

			StaticData.scoreManager.UserWin(StaticData.user);
			StaticData.scoreManager.UserDisconnect(StaticData.enemy);
		}

		StaticData.hudManager.SetMessage( I2.Loc.ScriptLocalization.Get("Player disconnected") );

		GA.API.Design.NewEvent("Disconnect");

		yield return new WaitForSeconds(5);
		StaticData.loadingManager.LoadLevel("mainmenu");
	}

	/// <summary>
	/// Searches every "WaypointOut" object for the one nearest the given position that belongs to
	/// this client's side or to no side; at least one must match or waypointOut is null. The ball
	/// moves there, then the nearest own piece is placed beside it. For Bottom the piece goes 0.1
	/// lower on x and XAdjust along z, for Top 0.1 higher on x, and for Left or Right 0.05 along z.
	/// </summary>
	[RPC]
	void SetPlayerCloser(Vector3 waypointOutPosition){

		float distance = 9999;
		WaypointOut closestWaypoint = null;

		GameObject [] waypoints = GameObject.FindGameObjectsWithTag("WaypointOut");
		foreach(GameObject waypointObj in waypoints){
			float currentDistance = Vector3.Distance(waypointObj.transform.position, waypointOutPosition);

			if(currentDistance < distance){
				if(waypointObj.GetComponent<WaypointOut>().player == player || waypointObj.GetComponent<WaypointOut>().player == GoalDetect.Player.None){
					closestWaypoint = waypointObj.GetComponent<WaypointOut>();
					distance = currentDistance;
				}
			}
		}

		waypointOut = closestWaypoint;

		myBall.transform.position = waypointOut.transform.position;

		distance = 9999;
		GameObject closestPlayer = null;

		foreach(GameObject playerObj in myPlayers){
			if(playerObj.tag == playerTag){
				float currentDistance = Vector3.Distance(playerObj.transform.position, waypointOut.transform.position);
				if(currentDistance < distance){
					distance = currentDistance;
					closestPlayer = playerObj;
				}
			}
		}

		if(closestPlayer != null){
			if(waypointOut.side == WaypointOut.WaypointSide.Bottom){
				closestPlayer.rigidbody.MovePosition(new Vector3(myBall.transform.position.x - 0.1f, myBall.transform.position.y,  myBall.transform.position.z + waypointOut.XAdjust));
			}
			else if(waypointOut.side == WaypointOut.WaypointSide.Top){
				closestPlayer.rigidbody.MovePosition(new Vector3(myBall.transform.position.x + 0.1f, myBall.transform.position.y, myBall.transform.position.z + waypointOut.XAdjust));
			}
			else if(waypointOut.side == WaypointOut.WaypointSide.Left){
				closestPlayer.rigidbody.MovePosition(new Vector3(myBall.transform.position.x, myBall.transform.position.y, myBall.transform.position.z + 0.05f));
			}
			else if(waypointOut.side == WaypointOut.WaypointSide.Right){
				closestPlayer.rigidbody.MovePosition(new Vector3(myBall.transform.position.x, myBall.transform.position.y, myBall.transform.position.z - 0.05f));
			}
		}
	}

	/// <summary>
	/// Changes the side of the waypoint last chosen by SetPlayerCloser, so that call must come
	/// first.
	/// </summary>
	[RPC]
	void SetWaypointSide(bool top){

		if(top){
			waypointOut.side = WaypointOut.WaypointSide.Top;
		}
		else{
			waypointOut.side = WaypointOut.WaypointSide.Bottom;
		}

	}

	/// <summary>
	/// Restarts only one timer, timer1 taking precedence, from the current time plus
	/// StaticData.turnTime.
	/// </summary>
	public void ForceResetActiveTimers(float turnTime){

		if(timer1Active){
			timer1 = Time.timeSinceLevelLoad + StaticData.turnTime;
		}
		else if(timer2Active){
			timer2 = Time.timeSinceLevelLoad + StaticData.turnTime;
		}
	}

	/// <summary>
	/// While time remains, the bar's clip rect starts at the elapsed fraction, e.g. turnTime 10
	/// with 4 s left gives 1 - 0.4 = 0.6. On expiry only the owner's client charges the play and
	/// forwards it by RPC. A timer whose side has no plays left is not processed.
	/// </summary>
	void CalculateTimers(){

		if(timer1Active && turnsPlayer1 > 0){
			if(Time.timeSinceLevelLoad < timer1){
				player1Timer.gameObject.SetActive(true);

				float value = timer1 - Time.timeSinceLevelLoad;
				float perc = value / StaticData.turnTime;
				perc = 1 - perc;

				player1Timer.ClipRect = new Rect(perc, 0, 1, 1);
			}
			else{
				timer1Active = false;

				if(turnOwner == player){ // sou eu
					UsedTurn();

					if(Application.loadedLevelName == "multiplayer") {
						photonView.RPC("UsedTurn", PhotonTargets.Others);
					}
				}
			}
		}

		if(timer2Active && turnsPlayer2 > 0){
			if(Time.timeSinceLevelLoad < timer2){
				player2Timer.gameObject.SetActive(true);

				float value = timer2 - Time.timeSinceLevelLoad;
				float perc = value / StaticData.turnTime;
				perc = 1 - perc;

				player2Timer.ClipRect = new Rect(perc, 0, 1, 1);
			}
			else{
				timer2Active = false;

				if(turnOwner == player){ // sou eu
					UsedTurn();

					if(Application.loadedLevelName == "multiplayer") {
						photonView.RPC("UsedTurn", PhotonTargets.Others);
					}
				}
			}
		}

	}

	/// <summary>
	/// The AI plays Player2 with enemyPlayers against goalKeeper1. It waits the given delay and
	/// until the ball's squared speed is 0.001 or less, and only kicks if Player2's timer has not
	/// run out; otherwise it just spends the play.
	/// </summary>
	private IEnumerator AIKick(float timeToWait){
		yield return new WaitForSeconds(timeToWait);

		if(turnOwner == GoalDetect.Player.Player2){
			// espera a bola parar
			while(myBall.rigidbody.velocity.sqrMagnitude > 0.001f){
				yield return new WaitForSeconds(0.25f);
			}

			if(Time.timeSinceLevelLoad < timer2){

				GameObject selectedButton = null;

				// pega o max kick power
				float maxKickPower = 1f;

				// pega o field size
				Vector3 fieldSize = new Vector3(1f, 1f, 1f);

				// instancio minha AI
				ButtonAI buttonAI = new ButtonAI(StaticData.aiLevel, maxKickPower, fieldSize);

				var goals = new List<Vector3>();
				foreach (Transform goal in goalPositionsForAI) {
					goals.Add(goal.position);
				}

				buttonAI.process(
					enemyPlayers,
					myBall.transform.position,
					goals,
					StaticData.goalkeeperManager.goalKeeper1.transform.position
				);

				selectedButton = buttonAI.getBestStriker();

				var kickForce = buttonAI.getKickDirection() * buttonAI.getKickPower();

				// Scales the force by 10% steps into the AI range, e.g. magnitude 50 with a
				// minimum of 100 takes eight steps to about 107.
				while(kickForce.magnitude < StaticData.minAIForce){
					kickForce *= 1.1f;
				}
				while(kickForce.magnitude > StaticData.maxAIForce){
					kickForce *= 0.9f;
				}

				selectedButton.GetComponent<ButtonPlayer>().SetMoving();

				StaticData.playerWhoKicked = selectedButton;

				selectedButton.rigidbody.AddForce(kickForce);

				UsedTurn();
				AICanPlay = true;
			}
			else{
				isLocked = false;
				UsedTurn();
				AICanPlay = true;
			}
		}
	}

	/// <summary>
	/// Time of the last goalkeeper update; starting at 5 means the AI goalkeeper first moves a
	/// little after 5 s of level time.
	/// </summary>
	private float lastTimeAIverified = 5f;

	/// <summary>
	/// Single-player only. It starts at most one pending AIKick by clearing AICanPlay and locking
	/// input, and it moves the AI goalkeeper on a fixed interval.
	/// </summary>
	private void VerifyAI(){

		if(isFinished == false && Application.loadedLevelName == "singleplayer"){
			
			if(turnOwner == GoalDetect.Player.Player2 && AICanPlay && !isLocked && !StaticData.isGoal && turnsPlayer2 > 0){
				float timeToWait = Random.Range(0.5f, 0.8f);
				StartCoroutine(AIKick(timeToWait));
				AICanPlay = false;
				isLocked = true;
			}
				
			// The interval shrinks with aiLevel: 1 - 0.3 × aiLevel, e.g. aiLevel 2 gives 0.4 s.
			if(
				Time.timeSinceLevelLoad >= lastTimeAIverified + (1f - StaticData.aiLevel * 0.3f)
			){

				lastTimeAIverified = Time.timeSinceLevelLoad;

				Vector3 goalSize = new Vector3(0.12f, 0, 0.04f);

				GoalKeeperAI aiGk = new GoalKeeperAI(
					StaticData.aiLevel,
					transform.position
				);

				Vector3 nextPosition = aiGk.GetNextPosition(
					transform.position,
					goalKeeperCenter,
					myBall.transform.position,
					goalSize
				);

				StaticData.goalkeeperManager.MoveAIGoalkeeper(nextPosition);
			}
		}
	}

	/// <summary>
	/// One second after a kick, if the ball has still not been touched since the last reset, shows
	/// the message and resets positions.
	/// </summary>
	private IEnumerator VerifyIfUserKickedBallOnFirstTurn(){

		yield return new WaitForSeconds(1f);

		if(player == GoalDetect.Player.Player1){
			if(StaticData.touchedBallAfterReset == false){
				StaticData.hudManager.SetMessage( I2.Loc.ScriptLocalization.Get("First kick needs to be on the ball") );
				ResetPositions();
			}
		}else if(player == GoalDetect.Player.Player2){
			if(StaticData.touchedBallAfterReset == false){
				StaticData.hudManager.SetMessage( I2.Loc.ScriptLocalization.Get("First kick needs to be on the ball") );
				ResetPositions();
			}
		}
	}

	private Vector3 goalKeeperCenter;
	/// <summary>
	/// Timers and the AI run before input so that expired plays are charged before any new
	/// selection this frame.
	/// </summary>
	void Update () {

		CalculateTimers();
		VerifyAI();

		// A second finger cancels the held piece without kicking, unlocks input and clears the
		// aiming dots.
		if(Input.touchCount > 1 && selectedButton != null){
			StaticData.controlManager.isLocked = false;
			selectedButton.rigidbody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
			selectedButton.GetComponent<ButtonPlayer>().Reduce();
			selectedButton = null;
			GameObject [] allDots = GameObject.FindGameObjectsWithTag("Dot");
			foreach(GameObject obj in allDots){
				Destroy(obj);
			}
		}

		// When this client's plays reach zero, for example after a timeout, any held piece is
		// released without a kick.
		if(	(turnsPlayer1 == 0 && player == GoalDetect.Player.Player1) ||
			(turnsPlayer2 == 0 && player == GoalDetect.Player.Player2)){

			if(selectedButton != null){
				GameObject [] allDots = GameObject.FindGameObjectsWithTag("Dot");
				foreach(GameObject obj in allDots){
					Destroy(obj);
				}

				selectedButton.rigidbody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
				selectedButton.GetComponent<ButtonPlayer>().Reduce();
				selectedButton = null;
			}
		}

		#region Touch
		// Casts five rays, at the pointer and 10 px to each side, so slightly missed touches still
		// hit; the first ray that hits a valid target selects it. Own-tagged pieces qualify, and
		// so does any other object hit while isUsingPowerUpToMoveEnemy is set, but only during
		// this client's turn.
		if(Input.GetMouseButtonDown(0) && isLocked == false){

			List<Ray> allRays = new List<Ray>();

			Ray ray = mainCamera.ScreenPointToRay(Input.mousePosition);
			Ray ray1 = mainCamera.ScreenPointToRay(new Vector2(Input.mousePosition.x + 10, Input.mousePosition.y));
			Ray ray2 = mainCamera.ScreenPointToRay(new Vector2(Input.mousePosition.x - 10, Input.mousePosition.y));
			Ray ray3 = mainCamera.ScreenPointToRay(new Vector2(Input.mousePosition.x, Input.mousePosition.y + 10));
			Ray ray4 = mainCamera.ScreenPointToRay(new Vector2(Input.mousePosition.x, Input.mousePosition.y - 10));

			allRays.Add(ray);
			allRays.Add(ray1);
			allRays.Add(ray2);
			allRays.Add(ray3);
			allRays.Add(ray4);

			RaycastHit hit = new RaycastHit();

			Debug.DrawRay(ray.origin, ray.direction, Color.red);
			Debug.DrawRay(ray1.origin, ray1.direction, Color.red);
			Debug.DrawRay(ray2.origin, ray2.direction, Color.red);
			Debug.DrawRay(ray3.origin, ray3.direction, Color.red);
			Debug.DrawRay(ray4.origin, ray4.direction, Color.red);

			for(int i = 0; i < allRays.Count; i++){

				if(Physics.Raycast(allRays[i], out hit, 5f)){
					
					if(hit.collider.gameObject.tag == playerTag || (hit.collider.gameObject.tag != playerTag && StaticData.specialsManager.isUsingPowerUpToMoveEnemy == true)){

						if(player == turnOwner){

							if(player == GoalDetect.Player.Player1){
								// Picking up the last play locks further selections until the next
								// turn unlocks input.
								if(turnsPlayer1 == 1){
									isLocked = true;
								}
							}
							else{
								if(turnsPlayer2 == 1){
									isLocked = true;
								}
							}

							selectedButton = hit.collider.gameObject;
							selectedButton.rigidbody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
							selectedButton.GetComponent<ButtonPlayer>().Increase();

							selectedButton.rigidbody.isKinematic = false;
							break;
						}
					}
				}
			}
		}

		// Releasing, or the pointer leaving the screen, fires the held piece.
		if(	Input.GetMouseButtonUp(0) ||
			Input.mousePosition.x > Screen.width ||
			Input.mousePosition.y > Screen.height ||
			Input.mousePosition.x < 0 ||
			Input.mousePosition.y < 0){
			if(selectedButton != null){

				Vector3 buttonCenter = selectedButton.transform.position;

				Ray ray = mainCamera.ScreenPointToRay(Input.mousePosition);
				RaycastHit hit;

				if(Physics.Raycast(ray, out hit, 5f)){

					Vector3 touchPosition = hit.point;

					// Force points away from the drag, e.g. piece at x 0 and pointer at x -0.2
					// gives +0.2 × physicsForce on x. Repeated ×0.9 leaves an oversized force
					// between 90% and 100% of maxPlayerForce.
					float xDistance = buttonCenter.x - touchPosition.x;
					float zDistance = buttonCenter.z - touchPosition.z;

					Vector3 kickForce = new Vector3(xDistance * StaticData.physicsForce, 0, zDistance * StaticData.physicsForce);
					Vector3 distance = hit.point - buttonCenter;

					while(kickForce.magnitude > StaticData.maxPlayerForce){
						kickForce *= 0.9f;
					}

					GameObject [] allDots = GameObject.FindGameObjectsWithTag("Dot");
					foreach(GameObject obj in allDots){
						Destroy(obj);
					}

					// The minimum is compared against drag length, not force; a shorter drag kicks
					// nothing and only unlocks input.
					if(distance.magnitude >= StaticData.minPlayerForce){

						StaticData.playerWhoKicked = selectedButton;
						selectedButton.rigidbody.AddForce(kickForce);
						selectedButton.GetComponent<ButtonPlayer>().SetMoving();
						UsedTurn();
						StartCoroutine(VerifyIfUserKickedBallOnFirstTurn());

						if(Application.loadedLevelName == "multiplayer") {
							photonView.RPC("UsedTurn", PhotonTargets.Others);
						}

					}
					else{
						StaticData.controlManager.isLocked = false;
					}
				}

				// The piece is released whether or not it kicked and even if the release raycast
				// missed.
				selectedButton.rigidbody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
				selectedButton.GetComponent<ButtonPlayer>().Reduce();
				selectedButton = null;
			}
		}
		#endregion

		#region Draw Arrow
		// Rebuilds the aiming dots every frame. For example, with targetDistance 1 and
		// maxDotsQuantity 10 the step is 0.1, and a drag of 0.34 gives 1 + round(3.4) = 4 dots.
		// Dot i moves opposite the drag by at most sqrt((i + 1) × 0.1), capped at the drag length,
		// then 0.2 up. Since the check follows creation, at most maxDotsQuantity + 2 dots appear.
		if(selectedButton != null){
			Vector3 buttonCenter = selectedButton.transform.position;

			Ray ray = mainCamera.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;

			if(Physics.Raycast(ray, out hit, 5f)){

				Vector3 touchPosition = hit.point;
				Vector3 distance = hit.point - buttonCenter;
				float distanceStep = StaticData.targetDistance / StaticData.maxDotsQuantity;
				int dotsQuantity = 1 + Mathf.RoundToInt(distance.magnitude / distanceStep);

				GameObject [] allDots = GameObject.FindGameObjectsWithTag("Dot");
				foreach(GameObject obj in allDots){
					Destroy(obj);
				}

				// A drag too short to kick shows no dots; this return also ends Update, which has
				// no code after this block.
				if(distance.magnitude < StaticData.minPlayerForce){
					return;
				}

				for(int i = 0; i < dotsQuantity; i++){
					GameObject dotToInstantiate = (GameObject)Instantiate(dotPrefab);
					dotToInstantiate.transform.position = buttonCenter;
					Vector3 trans = buttonCenter - hit.point;
					dotToInstantiate.transform.Translate(Vector3.ClampMagnitude(trans, Mathf.Sqrt((i + 1) * distanceStep)));
					dotToInstantiate.transform.Translate(0, 0.2f, 0);

					if(i > StaticData.maxDotsQuantity){
						return;
					}
				}
			}
		}
		#endregion
	}
}
