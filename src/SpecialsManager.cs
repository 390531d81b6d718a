/*
 * Runs the special power-ups of a match. EnableSpecials draws up to three distinct special numbers
 * into the StaticData slots, loads a prefab for each slot and places it at the player's waypoints.
 * UseSpecial checks whether the special may fire on the current turn, then applies its effect
 * locally and, in the "multiplayer" scene, through Photon RPCs. It then starts a coroutine that
 * reverts the effect after StaticData.specialDuration, mirrors the icon on the opponent through
 * ShowSpecialEnemy and reports the use to a server. The old* fields keep the values that an ending
 * effect restores, so overlapping effects scale both the live value and the saved one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Registered in StaticData at Start so other components can reach it; RPCs arrive through its
/// photonView.
/// </summary>
public class SpecialsManager : Photon.MonoBehaviour {

	//waypoints do player
	public Transform waypointSpecial1,waypointSpecial2,waypointSpecial3;
	//waypoints do enemy
	public Transform waypointSpecial1Enemy,waypointSpecial2Enemy,waypointSpecial3Enemy;
	/// <summary>
	/// The player's spawned special in each slot; null when the slot is empty or after
	/// HideSpecialLocal removed it.
	/// </summary>
	private Special special1,special2,special3;

	/// <summary>
	/// Buttons of each side; the helpers below pick a list by side number, 2 for player2Buttons and
	/// anything else or 1 for player1Buttons.
	/// </summary>
	public List<GameObject> player1Buttons = new List<GameObject>();
	public List<GameObject> player2Buttons = new List<GameObject>();

	/// <summary>
	/// Values restored when an effect ends; oldAIForce is only used offline, and oldTargetRange
	/// stays zero until ReducedEnemyTarget saves it.
	/// </summary>
	private float oldPlayerForce,oldTargetRange,oldTurnTime,oldAIForce;

	/// <summary>
	/// Special 15 sets the first flag and FinishSpecial15 clears it; ReduceEnemyTime sets the
	/// second and BackEnemyTime clears it.
	/// </summary>
	public bool isUsingPowerUpToMoveEnemy,isUsingPowerUpToReduceTime;

	/// <summary>
	/// Icons of the specials the opponent used, filled in first-free order by ShowSpecialEnemy.
	/// </summary>
	public Special special1Enemy,special2Enemy,special3Enemy;

	void Start () {
		//cria novo objeto para gerenciar specials
		StaticData.specialsManager = this;
		//tira eventos que ficaram excutando de outros turnos anteriores(nao que fossem afetar, mas por via das duvidas)
		StaticData.ForceResetParams();
		// Base values are captured before any special scales them.
		oldTurnTime = StaticData.turnTime;
		oldPlayerForce = StaticData.maxPlayerForce;
	}

	/// <summary>
	/// A slot holding 0 is empty and is left alone; any other slot is redrawn while it holds -1, 13
	/// or 14 or equals another slot.
	/// </summary>
	public void EnableSpecials(){
		//se o power up esta habilitado
		if(StaticData.special1 != 0){//verifica se nao eh repetido
			// With slots 4, 4, 0 the first loop redraws slot 1 until it is no longer 4, 13 or 14;
			// slot 2 is then checked against the new slot 1 and keeps its 4.
			while(StaticData.special1 == -1 || StaticData.special1 == 13 || StaticData.special1 == 14 || StaticData.special1 == StaticData.special2 || StaticData.special1 == StaticData.special3){
				// Random.Range with int arguments excludes the upper bound, so the draw is 1 to
				// 18; 0 would leave the slot empty.
				StaticData.special1 = Random.Range(1,19);//joga um novo
			}
		}
		if(StaticData.special2 != 0){//verifica se nao eh repetido
			while(StaticData.special2 == -1 || StaticData.special2 == 13 || StaticData.special2 == 14 || StaticData.special1 == StaticData.special2 || StaticData.special2 == StaticData.special3){
				StaticData.special2 = Random.Range(1,19);//joga um novo
			}
		}
		if(StaticData.special3 != 0){//verifica se nao eh repetido
			while(StaticData.special3 == -1 || StaticData.special3 == 13 || StaticData.special3 == 14 || StaticData.special1 == StaticData.special3 || StaticData.special2 == StaticData.special3){
				StaticData.special3 = Random.Range(1,19);//joga um novo
			}
		}

		//posiciona o power up do player(habilitado ou nao)
		if(StaticData.special1 != 0){
            // The prefab path is "specials/" followed by the number, so 7 loads "specials/7";
            // SetGameplay prepares it as the player's own icon.
            GameObject specGo = (GameObject)Instantiate(Resources.Load("specials/" + StaticData.special1),waypointSpecial1.position,waypointSpecial1.rotation);
			special1 = specGo.GetComponent<Special>();
            special1.SetGameplay();
		}
		if(StaticData.special2!=0){
            GameObject specGo = (GameObject)Instantiate(Resources.Load("specials/" + StaticData.special2),waypointSpecial2.position,waypointSpecial2.rotation);
			special2 = specGo.GetComponent<Special>();
            special2.SetGameplay();
		}
		if(StaticData.special3!=0){
            GameObject specGo = (GameObject)Instantiate(Resources.Load("specials/" + StaticData.special3),waypointSpecial3.position,waypointSpecial3.rotation);
			special3 = specGo.GetComponent<Special>();
            special3.SetGameplay();
		}

		// Calls OnEnable on every button directly to reset its state for the new setup.
		foreach(GameObject p2 in player2Buttons){
			//reseta botoes
			p2.GetComponent<ButtonPlayer>().OnEnable();
		}
		foreach(GameObject p1 in player1Buttons){
			//reseta botoes
			p1.GetComponent<ButtonPlayer>().OnEnable();
		}
	}

	/// <summary>
	/// Guards come first. A special rejected by a guard returns before it is disabled, so it can be
	/// pressed again on a later turn.
	/// </summary>
	public void UseSpecial(Special special){
		int player = 0;
		//verifica se eh o turno do player que escolhido

        //SO USA se for a vez do player que usou o special
		if(special.number == 10 && StaticData.controlManager.turnOwner != StaticData.controlManager.player){//continua o turno atual
			return;
		} 
		if(special.number == 15 && StaticData.controlManager.turnOwner != StaticData.controlManager.player){//muda o inimigo
			return;
		} 
		if(special.number == 16 && StaticData.controlManager.turnOwner != StaticData.controlManager.player){//reorganiza os players
			return;
		}
		if(special.number == 5 && StaticData.controlManager.turnOwner != StaticData.controlManager.player){//aumenta forca do player
			return;
		}
		if(special.number == 7 && StaticData.controlManager.turnOwner != StaticData.controlManager.player){//aumenta range do target
			return;
		}
		// Special 11 only acts on the enemy's turn and only after that enemy has played at least 3
		// turns.
		if(special.number == 11){//diminui turno do inimigo
			//verifica quem eh o inimigo e quantas vezes ele jogou
			if(StaticData.controlManager.turnOwner == StaticData.controlManager.player){
				return;
			}else if(StaticData.controlManager.enemy == GoalDetect.Player.Player1 && StaticData.controlManager.turnsPlayer1 < 3){
				return;
			}else if(StaticData.controlManager.enemy == GoalDetect.Player.Player2 && StaticData.controlManager.turnsPlayer2 < 3){
				return;
			}
		}

        //SO USA se NAO for a vez do player que usou o special
		if (special.number == 6 && StaticData.controlManager.turnOwner == StaticData.controlManager.player){//diminui força do enemy
			return;
		}
		if(special.number == 17 && StaticData.controlManager.turnOwner == StaticData.controlManager.player){//zoom out de tela do inimigo
			return;
		}
        if (special.number == 8 && StaticData.controlManager.turnOwner == StaticData.controlManager.player){//menor de target no inimigo
			return;
		}
		if (special.number == 9 && StaticData.controlManager.turnOwner == StaticData.controlManager.player){//jogadores do inimigo mais pesados
			return;
		}
		if (special.number == 18 && StaticData.controlManager.turnOwner == StaticData.controlManager.player){//diminui tempo do inimigo
			return;
		}


		// In multiplayer the sound plays on every client through the audio manager's RPC.
		if(Application.loadedLevelName == "multiplayer"){
			StaticData.audioManager.photonView.RPC("PlaySpecial",PhotonTargets.All);
		}else{
			StaticData.audioManager.PlaySpecial();
		}

		//desativa botao, pois ja usou
		special.isEnabled = false;
		// Clearing isEnabled and removing the tk2dButton stops the icon from being pressed again.
		Destroy(special.GetComponent<tk2dButton>());

		//////////////PLAYER1
		if(special.number == 1){//aumenta tamanho do goalkeeper
            StaticData.goalkeeperManager.IncreaseGoalkeeper(StaticData.controlManager.player);
			StartCoroutine(FinishSpecial1());
		}
		if(special.number == 2){//diminui tamanho do goalkeeper
            StaticData.goalkeeperManager.ReduceGoalkeeper(StaticData.controlManager.enemy);
			StartCoroutine(FinishSpecial2());
		}
		if(special.number == 3){//diminui botoes
			// Special 3 targets the other side, so a Player2 user shrinks side 1. In multiplayer
			// the shrink runs here and on the other clients; offline side 2 is shrunk.
			if(StaticData.controlManager.player == GoalDetect.Player.Player2){//players
				player = 1;
			}else{
				player = 2;
			}
			if(Application.loadedLevelName == "multiplayer"){
				ReduceButtonsSize(player);
				photonView.RPC("ReduceButtonsSize",PhotonTargets.Others,player);
			}else{
				ReduceButtonsSize(2);
			}
			StartCoroutine(FinishSpecial3(player));
		}
		if(special.number == 4){//bloqueia goalkeeper inimigo
			// Special 4 blocks the opponent's goalkeeper; both branches below send the same side
			// number.
			if(StaticData.controlManager.player == GoalDetect.Player.Player1){//players
				player = 2;
			}else{
				player = 1;
			}
			if(StaticData.controlManager.player == GoalDetect.Player.Player1){//goakeeper do enemy
				if(Application.loadedLevelName == "multiplayer"){
					StaticData.goalkeeperManager.photonView.RPC("BlockGoalKeeper",PhotonTargets.All,player);
				}else{
					StaticData.goalkeeperManager.BlockGoalKeeper(player);
				}
			}else{
				if(Application.loadedLevelName == "multiplayer"){
					StaticData.goalkeeperManager.photonView.RPC("BlockGoalKeeper",PhotonTargets.All,player);
				}else{
                    StaticData.goalkeeperManager.BlockGoalKeeper(player);
				}
			}
			StartCoroutine(FinishSpecial4());
		}

		/////////////PLAYER2
		if(special.number == 5){//aumenta forca player
			// The force that the enemy's reduction restores grows with it.
			oldPlayerForce = oldPlayerForce * 1.25f;
			StaticData.maxPlayerForce = StaticData.maxPlayerForce * 1.25f;
			StartCoroutine(FinishSpecial5());
		}
		if(special.number == 6){//diminui forca inimiga
			if(Application.loadedLevelName == "multiplayer"){
				// In multiplayer, ReducedEnemyForce runs on the other clients, which halve their
				// own maxPlayerForce and save the full value.
				photonView.RPC("ReducedEnemyForce",PhotonTargets.Others);
				StartCoroutine(FinishSpecial6());
				
			}else{
				// Offline keeps the AI force in oldAIForce; halving turns e.g. 40 into 20,
				// restored by FinishSpecial6.
				oldAIForce = StaticData.maxAIForce;
				StaticData.maxAIForce = StaticData.maxAIForce * 0.50f;
				StartCoroutine(FinishSpecial6());
			}
		}
		if(special.number == 7){//aumenta area do target 
			// The range that the enemy's reduction restores grows with it.
			oldTargetRange = oldTargetRange * 3;
			StaticData.targetDistance = StaticData.targetDistance * 3;
			StartCoroutine(FinishSpecial7());
		}
		if(special.number == 8){//diminui area target player2
			if(Application.loadedLevelName == "multiplayer"){
				// Special 8 acts only in multiplayer, where the other clients set their
				// targetDistance to zero.
				photonView.RPC("ReducedEnemyTarget",PhotonTargets.Others);
				StartCoroutine(FinishSpecial8());
			}
		}
		if(special.number == 9){//pesa todos os objetos
			// Special 9 passes the user's own side, whose buttons IncreaseWeight makes kinematic.
			if(StaticData.controlManager.player == GoalDetect.Player.Player1){
				player = 1;
			}else{
				player = 2;
			}
			if(Application.loadedLevelName == "multiplayer"){
				photonView.RPC("IncreaseWeight",PhotonTargets.All,player);
			}else{
				IncreaseWeight(player);
			}
			StartCoroutine(FinishSpecial9());
		}
		if(special.number == 10){//incrementa rodada
			// The guard above makes the turn owner the user, so the extra turn goes to the user's
			// side.
			if(StaticData.controlManager.turnOwner == GoalDetect.Player.Player1){
				player = 1;
			}else{
				player = 2;
			}
			if(Application.loadedLevelName == "multiplayer"){
				StaticData.controlManager.photonView.RPC("AddTurn",PhotonTargets.All,player);
			}else{
				StaticData.controlManager.AddTurn(player);
			}
			// Specials 10, 11, 15 and 16 have no timed end; HideSpecialWithDelay removes their
			// icons after 2 seconds.
			HideSpecialWithDelay(special.number);//apaga tudo nos dois lados;
		}
		if(special.number == 11){//diminui rodada inimigo
			if(StaticData.controlManager.enemy == GoalDetect.Player.Player1){
				player = 1;
			}else{
				player = 2;
			}
			if(Application.loadedLevelName == "multiplayer"){
				StaticData.controlManager.photonView.RPC("RemTurn",PhotonTargets.All,player);
			}else{
				StaticData.controlManager.RemTurn(player);
			}
			HideSpecialWithDelay(special.number);//apaga tudo nos dois lados;
		}
		if(special.number == 12){//aumenta botoes
			// Special 12 enlarges the user's own buttons in multiplayer; offline side 1 is
			// enlarged.
			if(StaticData.controlManager.player == GoalDetect.Player.Player2){//players
				player = 2;
			}else{
				player = 1;
			}
			if(Application.loadedLevelName == "multiplayer"){
				IncreaseButtonsSize(player);
				photonView.RPC("IncreaseButtonsSize",PhotonTargets.Others,player);
			}else{
				IncreaseButtonsSize(1);
			}

			StartCoroutine(FinishSpecial12(player));
		}

		////////AMBOS
		if(special.number == 15){
			//ENEMY
			isUsingPowerUpToMoveEnemy = true;
			HideSpecialWithDelay(special.number);//apaga tudo nos dois lados;
		}
		if(special.number == 16){
			//ENEMY E PLAYER
			StaticData.controlManager.ResetPlayers();
			HideSpecialWithDelay(special.number);//apaga tudo nos dois lados;
		}
		if(special.number == 17){
			//ENEMY;
			if(Application.loadedLevelName == "multiplayer"){
				// The forced zoom is sent only to the other clients; FinishSpecial17 cancels it
				// after the duration.
				StaticData.controlManager.photonView.RPC("ForceZoomIn",PhotonTargets.Others);
			}
			StartCoroutine (FinishSpecial17());
		}
		if(special.number == 18){
			//ENEMY
			ReduceEnemyTime();
			if(Application.loadedLevelName == "multiplayer"){
				photonView.RPC("ReduceEnemyTime",PhotonTargets.Others);
			}
		}

		// Lifts the used icon 0.1 units over 0.2 seconds as a visual cue.
		iTween.MoveTo(special.gameObject,iTween.Hash("y",special.transform.position.y + 0.1f,"time",0.2f,"easeType",iTween.EaseType.easeInOutBack));
		if(Application.loadedLevelName == "multiplayer"){
			// The opponent shows the same special number in its enemy slots.
			photonView.RPC("ShowSpecialEnemy",PhotonTargets.Others,special.number);
		}

		// Records an event named "SpecialUsed:" followed by the special's name through
		// GA.API.Design.NewEvent.
		GA.API.Design.NewEvent("SpecialUsed:" +  special.specialName);
		StartCoroutine(UseItem(special.number.ToString()));
	}

	/// <summary>
	/// Posts the user id, the special number and StaticData.hash to the use-item URL, and only when
	/// StaticData.canReceivePoints is set. A reply other than "1" is logged as an error.
	/// </summary>
	IEnumerator UseItem(string name){
		if(StaticData.canReceivePoints){
			WWWForm formGamePlayed = new WWWForm();
			formGamePlayed.AddField("id_user", StaticData.user.getId());
			formGamePlayed.AddField("item",name);
			formGamePlayed.AddField("hash",StaticData.hash);					
			WWW www = new WWW(StaticData.url + StaticData.urlUseItem, formGamePlayed);
			yield return www;
			if (www.error != null){
				Debug.Log(www.error);
			}
			
			// Keeps resending the same form once a second for as long as the request returns an
			// error.
			while(www.error != null){
				yield return new WaitForSeconds(1);
				www = new WWW(StaticData.url + StaticData.urlUseItem, formGamePlayed);
				yield return www;
			}
			if (www.text != "1"){
				Debug.LogError(www.text); //error
			}
		}
	}

	//OUTROS//
	[RPC]
	public void ReduceButtonsSize(int player){
		// Scales the chosen side's buttons to 0.8 and calls OnEnable so each button resets at its
		// new size.
		if(player == 2){
			foreach(GameObject p2 in player2Buttons){
				p2.transform.localScale = new Vector3(0.8f,0.8f,1);
				p2.GetComponent<ButtonPlayer>().OnEnable();
			}
		}else{
			foreach(GameObject p1 in player1Buttons){
				p1.transform.localScale = new Vector3(0.8f,0.8f,1);
				p1.GetComponent<ButtonPlayer>().OnEnable();
			}
		}
	}
	[RPC]
	public void IncreaseButtonsSize(int player){
		// Same side choice as ReduceButtonsSize, with a scale of 1.2.
		if(player == 2){
			foreach(GameObject p2 in player2Buttons){
				p2.transform.localScale = new Vector3(1.2f,1.2f,1);
				p2.GetComponent<ButtonPlayer>().OnEnable();
			}
		}else{
			foreach(GameObject p1 in player1Buttons){
				p1.transform.localScale = new Vector3(1.2f,1.2f,1);
				p1.GetComponent<ButtonPlayer>().OnEnable();
			}
		}
	}
	[RPC]
	public void NormalButtonsSize(int player){
		// Restores a scale of 1 and is the undo step for both resize RPCs.
		if(player == 2){
			foreach(GameObject p2 in player2Buttons){
				p2.transform.localScale = new Vector3(1,1,1);
				p2.GetComponent<ButtonPlayer>().OnEnable();
			}
		}else{
			foreach(GameObject p1 in player1Buttons){
				p1.transform.localScale = new Vector3(1,1,1);
				p1.GetComponent<ButtonPlayer>().OnEnable();
			}
		}
	}
	[RPC]
	public void IncreaseWeight(int player){
		// Kinematic rigidbodies are no longer moved by physics, so hits cannot push these buttons;
		// buttons without a rigidbody are skipped.
		if(player == 1){
			foreach(GameObject p1 in player1Buttons){
				if(p1.rigidbody){
					p1.rigidbody.isKinematic = true;
				}
			}
		}else{
			foreach(GameObject p2 in player2Buttons){
				if(p2.rigidbody){
					p2.rigidbody.isKinematic = true;
				}
			}
		}
	}
	[RPC]
	public void DecreaseWeight(int player){
		// Turns physics back on for the side that IncreaseWeight froze.
		if(player == 1){
			foreach(GameObject p1 in player1Buttons){
				if(p1.rigidbody){
					p1.rigidbody.isKinematic = false;
				}
			}
		}else{
			foreach(GameObject p2 in player2Buttons){
				if(p2.rigidbody){
					p2.rigidbody.isKinematic = false;
				}
			}
		}
	}
	[RPC]
	public void ReduceEnemyTime(){
		// Saves the current turn time and cuts it to 20 percent, so 30 seconds becomes 6. The
		// running timers are then restarted with the new limit.
		isUsingPowerUpToReduceTime = true;

		oldTurnTime = StaticData.turnTime;
		StaticData.turnTime = StaticData.turnTime * 0.2f;
		StaticData.controlManager.ForceResetActiveTimers(StaticData.turnTime);
	}
	/// <summary>
	/// Restores turnTime even when the flag is clear; timers restart only when the flag was set,
	/// and the icon for 18 is hidden only when the user does not hold the turn.
	/// </summary>
	public void BackEnemyTime(){
		StaticData.turnTime = oldTurnTime;
		if(isUsingPowerUpToReduceTime){
			isUsingPowerUpToReduceTime = false;

			StaticData.controlManager.ForceResetActiveTimers(StaticData.turnTime);
			if(StaticData.controlManager.turnOwner != StaticData.controlManager.player){
				HideSpecial(18);	
			}
		}
	}
	[RPC]
	public void ReducedEnemyForce(){
		// Runs on the client whose force is cut: it saves the full force and halves it, so 10
		// becomes 5.
		oldPlayerForce = StaticData.maxPlayerForce;
		StaticData.maxPlayerForce = StaticData.maxPlayerForce * 0.50f;
	}
	[RPC]
	public void NormalEnemyForce(){
		StaticData.maxPlayerForce = oldPlayerForce;
	}
	[RPC]
	public void ReducedEnemyTarget(){
		// Saves the current range and sets it to zero; NormalEnemyTarget puts the saved value
		// back.
		oldTargetRange = StaticData.targetDistance;
		StaticData.targetDistance = 0f;
	}
	[RPC]
	public void NormalEnemyTarget(){
		StaticData.targetDistance = oldTargetRange;
	}

	//FINISH SPECIALS//
	IEnumerator FinishSpecial1(){
		// Each Finish coroutine waits the shared special duration, reverses its effect and hides
		// the icon.
		yield return new WaitForSeconds (StaticData.specialDuration);
        StaticData.goalkeeperManager.NormalizeGoalkeeper(StaticData.controlManager.player);
		HideSpecial(1);
	}
	IEnumerator FinishSpecial2(){
		yield return new WaitForSeconds (StaticData.specialDuration);
		StaticData.goalkeeperManager.NormalizeGoalkeeper(StaticData.controlManager.enemy);
		HideSpecial(2);
	}
	/// <summary>
	/// en is the side that was shrunk, and the same side is restored here and on the other clients.
	/// </summary>
	IEnumerator FinishSpecial3(int en){
		yield return new WaitForSeconds (StaticData.specialDuration);
		NormalButtonsSize(en);
		if(Application.loadedLevelName == "multiplayer"){
			photonView.RPC("NormalButtonsSize",PhotonTargets.Others,en);
		}
		HideSpecial(3);
	}	
	/// <summary>
	/// Unblocks the opponent's keeper, which is side 2 when the user is Player1.
	/// </summary>
	IEnumerator FinishSpecial4(){
		yield return new WaitForSeconds (StaticData.specialDuration);
		if(StaticData.controlManager.player == GoalDetect.Player.Player1){
			if(Application.loadedLevelName == "multiplayer"){
				StaticData.goalkeeperManager.photonView.RPC("UnBlockGoalKeeper",PhotonTargets.All,2);
			}else{
				StaticData.goalkeeperManager.UnBlockGoalKeeper(2);
			}
		}else{
			if(Application.loadedLevelName == "multiplayer"){
				StaticData.goalkeeperManager.photonView.RPC("UnBlockGoalKeeper",PhotonTargets.All,1);
			}else{
                StaticData.goalkeeperManager.UnBlockGoalKeeper(1);
			}
		}
		HideSpecial(4);
	}
	IEnumerator FinishSpecial5(){
		yield return new WaitForSeconds (StaticData.specialDuration);
		// The live value is divided rather than restored, so a halving still in effect survives:
		// 10 becomes 12.5, the enemy halves it to 6.25, and 6.25 divided by 1.25 gives 5.
		StaticData.maxPlayerForce = StaticData.maxPlayerForce / 1.25f;
		// Undoes only this boost, also in the force that the enemy's reduction restores.
		oldPlayerForce = oldPlayerForce / 1.25f;
		HideSpecial(5);
	}
	IEnumerator FinishSpecial6(){
		yield return new WaitForSeconds (StaticData.specialDuration);
		if(Application.loadedLevelName == "multiplayer"){
			photonView.RPC("NormalEnemyForce",PhotonTargets.Others);
		}else{
			// Offline, the saved AI force is put back and the store is zeroed.
			StaticData.maxAIForce = oldAIForce;
			oldAIForce = 0;
		}
		HideSpecial(6);
	}
	IEnumerator FinishSpecial7(){
		yield return new WaitForSeconds (StaticData.specialDuration);
		// Dividing by 3 returns 2 to 6 and back to 2; oldTargetRange gets the same division so a
		// later restore matches.
		StaticData.targetDistance = StaticData.targetDistance / 3;
		oldTargetRange = oldTargetRange / 3;
		HideSpecial(7);
	}
	IEnumerator FinishSpecial8(){
		yield return new WaitForSeconds (StaticData.specialDuration);
		if(Application.loadedLevelName == "multiplayer"){
			photonView.RPC("NormalEnemyTarget",PhotonTargets.Others);
		}
		HideSpecial(8);
	}
	IEnumerator FinishSpecial9(){
		yield return new WaitForSeconds (StaticData.specialDuration);//espera tempo do special antes de voltar ao seu estado original
		// The side is taken again from the user, matching the one IncreaseWeight froze.
		int player = 0;
		if(StaticData.controlManager.player == GoalDetect.Player.Player1){
			player = 1;
		}else{
			player = 2;
		}
		if(Application.loadedLevelName == "multiplayer"){
			photonView.RPC("DecreaseWeight",PhotonTargets.All,player);
		}else{
			DecreaseWeight(player);
		}
		HideSpecial(9);
	}
	IEnumerator FinishSpecial12(int pl){
		yield return new WaitForSeconds (StaticData.specialDuration);//espera tempo do special antes de voltar ao seu estado original
		NormalButtonsSize(pl);
		if(Application.loadedLevelName == "multiplayer"){
			photonView.RPC("NormalButtonsSize",PhotonTargets.Others,pl);
		}
		HideSpecial(12);
	}

	/// <summary>
	/// Has no timer and is public for callers elsewhere. The flag check makes repeated calls hide
	/// icon 15 only once.
	/// </summary>
	public void FinishSpecial15(){
		//NAO TEM TEMPO
		//ENEMY
		if(isUsingPowerUpToMoveEnemy){
			isUsingPowerUpToMoveEnemy = false;
			HideSpecial(15);
		}
	}
	IEnumerator FinishSpecial17(){
		yield return new WaitForSeconds (StaticData.specialDuration);
		//PLAYERS
		//ENEMY
		if(Application.loadedLevelName == "multiplayer"){
			StaticData.controlManager.photonView.RPC("CancelZoomInForced",PhotonTargets.Others);
		}

		HideSpecial(17);
	}

	[RPC]
	public void ShowSpecialEnemy(int special){
		StaticData.audioManager.PlaySpecial();


        GameObject specGo = (GameObject)Instantiate(Resources.Load("specials/" + special));
		Special spec = specGo.GetComponent<Special>();
		spec.SetEnemy();
		if(special1Enemy == null){
			special1Enemy = specGo.GetComponent<Special>();
			special1Enemy.transform.position = waypointSpecial1Enemy.position;
		}else if(special2Enemy == null){
			special2Enemy = specGo.GetComponent<Special>();
			special2Enemy.transform.position = waypointSpecial2Enemy.position;
		}else if(special3Enemy == null){
			special3Enemy = specGo.GetComponent<Special>();
			special3Enemy.transform.position = waypointSpecial3Enemy.position;
		}

		// Slides the icon in from 2 units to the right over 1 second after a 0.1 second delay.
		iTween.MoveFrom(specGo,iTween.Hash("x",specGo.transform.position.x + 2,"time",1,"easeType","easeOutBack","delay",0.1f));
	}

	void HideSpecial(int special){//deve ser chamado so quando algum special for terminar de usar
		StartCoroutine(HideSpecialLocal(special,0));
	}
	void HideSpecialWithDelay(int special){//deve ser chamado so quando algum special for terminar de usar
		StartCoroutine(HideSpecialLocal(special,2)); //2 segundos a mais pra dar tempo de aparecer e sumir no player e no inimigo
	}

	/// <summary>
	/// After the delay, the other clients are told to hide the icon. Each player slot holding this
	/// number drops 2 units, is destroyed after 1 second and is cleared in both this component and
	/// StaticData. A cleared StaticData slot is 0, so the next EnableSpecials leaves it empty.
	/// </summary>
	IEnumerator HideSpecialLocal(int special,float time){
		yield return new WaitForSeconds(time);
		StaticData.audioManager.PlaySpecialEnd();
		if(Application.loadedLevelName == "multiplayer"){
			photonView.RPC("HideSpecialEnemy",PhotonTargets.Others,special);
		}
		if(special1 != null && special1.number == special){
			iTween.MoveTo(special1.gameObject,iTween.Hash("y",special1.gameObject.transform.position.y - 2,"time",1,"easeType","easeInOutBack"));
			Destroy(special1.gameObject,1f);
			special1 = null;
			StaticData.special1 = 0;
		}
		if(special2 != null && special2.number == special){
			iTween.MoveTo(special2.gameObject,iTween.Hash("y",special2.gameObject.transform.position.y - 2,"time",1,"easeType","easeInOutBack"));
			Destroy(special2.gameObject,1f);
			special2 = null;
			StaticData.special2 = 0;
		}
		if(special3 != null && special3.number == special){
			iTween.MoveTo(special3.gameObject,iTween.Hash("y",special3.gameObject.transform.position.y - 2,"time",1,"easeType","easeInOutBack"));
			Destroy(special3.gameObject,1f);
			special3 = null;
			StaticData.special3 = 0;
		}
	}
	
	[RPC]
	public void HideSpecialEnemy(int special){
		bool alreadyDestroy = false;
		StaticData.audioManager.PlaySpecialEnd();
		if(special1Enemy != null && special1Enemy.number == special){
			iTween.MoveTo(special1Enemy.gameObject,iTween.Hash("y",special1Enemy.gameObject.transform.position.y - 2,"time",1,"easeType","easeInOutBack"));
			Destroy(special1Enemy.gameObject,1f);
			special1Enemy = null;
			alreadyDestroy = true;
		}
		if(special2Enemy != null && special2Enemy.number == special && !alreadyDestroy){
			iTween.MoveTo(special2Enemy.gameObject,iTween.Hash("y",special2Enemy.gameObject.transform.position.y - 2,"time",1,"easeType","easeInOutBack"));
			Destroy(special2Enemy.gameObject,1f);
			special2Enemy = null;
			alreadyDestroy = true;
		}
		if(special3Enemy != null && special3Enemy.number == special && !alreadyDestroy){
			iTween.MoveTo(special3Enemy.gameObject,iTween.Hash("y",special3Enemy.gameObject.transform.position.y - 2,"time",1,"easeType","easeInOutBack"));
			Destroy(special3Enemy.gameObject,1f);
			special3Enemy = null;
			alreadyDestroy = true;
		}
	}
}
