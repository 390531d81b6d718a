/*
 * Drives one table-football piece. It keeps the piece from rising above its resting height, and it
 * shows and spins the piece's launch indicator during its owner's turn. It also reports when a
 * shot has ended. SetMoving starts a shot; Update then adds up time spent below a small speed, and
 * after half a second it clears isMoving and releases controlManager.isLocked. While the piece is
 * moving, collisions count the first ball touch of the shot for its team and play a contact sound
 * scaled by impact speed. A capped position history lets BackOnePosition step the piece back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Classe de cada jogador, esta associado com os botões do futebol de botão do jogo.
/// </summary>
public class ButtonPlayer : MonoBehaviour {

	/// <summary>
	/// Set by SetMoving and cleared by Update once the piece settles; collisions are only handled
	/// while it is true.
	/// </summary>
	private bool isMoving;
	/// <summary>
	/// Reset by SetMoving, so only the first ball contact after each SetMoving is counted for the
	/// team.
	/// </summary>
	private bool touchedBall;
  /// <summary>
  /// Seconds spent below speed 0.1 during the current shot; it is not reset when the piece speeds
  /// up again, so short pauses add up.
  /// </summary>
  private float timeStopped;
	/// <summary>
	/// Set by SetIsOut and consumed once by VerifyDistanceFromOthers, which clears it and steps
	/// back one position.
	/// </summary>
	private bool isOut;
	public tk2dSprite round; // imagem
  /// <summary>
  /// Oldest position first and newest last: AddPosition appends and BackOnePosition takes from the
  /// end.
  /// </summary>
  public List<Vector3> historyPositions = new List<Vector3>();
  private int maxHistoryRecords = 100;
  /// <summary>
  /// If the nearest other piece is closer than this, VerifyDistanceFromOthers steps this piece
  /// back.
  /// </summary>
  private float minDistanceToBack = 0.1f;
  /// <summary>
  /// Stays 0 until CalculateMaxY stores the height; while it is 0, Update does not clamp.
  /// </summary>
  private float maxY;

  void Start() {
    StartCoroutine(CalculateMaxY());
  }

  IEnumerator CalculateMaxY() {
    // Because of this wait, the recorded height is the one after the first second of physics, not
    // the spawn height.
    yield return new WaitForSeconds(1f);
    this.maxY = transform.position.y;
  }

	/// <summary>
  /// Ignoram as colisões com as laterais do campo.
  /// </summary>
  public void OnEnable() {
    GameObject[] outs = GameObject.FindGameObjectsWithTag("Out");
    foreach(GameObject co in outs) {
      // Collisions are ignored only when both objects are active.
      if (co.collider.gameObject.activeSelf
          && collider.gameObject.activeSelf) {
        Physics.IgnoreCollision(co.collider, this.collider);
      }
    }

    // The 0.09 scale set here is the state Update treats as unselected when it dims the indicator.
    this.Reduce();
	}

    void OnPhotonInstantiate(PhotonMessageInfo info){	
	    StaticData.controlManager.OnPhotonInstantiate(info, this.gameObject);
    }
	
	/// <summary>
	/// Indica que o objeto deve estar se movimentado.
	/// </summary>
	public void SetMoving(){
    // Foi utilizado apenas no single para evitar que a bolinha
    // saia das laterais
	 if(Application.loadedLevelName == "singleplayer"){
	  // In single player, each Out object is also made to ignore every ColliderFix1 and
	  // ColliderFix2 object; the tag lookups repeat for each Out.
	  GameObject[] outs = GameObject.FindGameObjectsWithTag("Out");
      foreach(GameObject co in outs) {
        Physics.IgnoreCollision(co.collider, this.collider);

        GameObject[] fixes = GameObject.FindGameObjectsWithTag("ColliderFix1");
        foreach(GameObject f in fixes) {
          if (co.collider != null && f.collider != null) {
            Physics.IgnoreCollision(co.collider, f.collider);  
          }
        }

        fixes = GameObject.FindGameObjectsWithTag("ColliderFix2");
        foreach(GameObject f in fixes) {
          if (co.collider != null && f.collider != null) {
            Physics.IgnoreCollision(co.collider, f.collider);  
          }
        }
      }
	 }
     isMoving = true;
     touchedBall = false;
     // Starts the settle timer fresh for this shot.
     timeStopped = 0;
	}

  /// <summary>
  /// Adiciona uma posição ao histórico do jogador.
  /// </summary>
  void AddPosition() {
    this.historyPositions.Add(transform.position);
    // Example: the 101st add removes index 0, so Count stays at 100.
    if (this.historyPositions.Count > this.maxHistoryRecords) {
      this.historyPositions.RemoveAt(0);
    }
  }

  /// <summary>
  /// Incrementa o tamanho do indicador de local de lançamento do jogador.
  /// </summary>
  public void Increase() {
    this.round.scale = new Vector3(0.11f, 0.11f, 0.11f);
  }

  /// <summary>
  /// Reduz o tamanho do indicador de local de lançamento do jogador.
  /// </summary>
  public void Reduce() {
    this.round.scale = new Vector3(0.09f, 0.09f, 0.09f);
  }
  /// <summary>
	/// Atualização aos quadros.
	/// </summary>	
	void Update () {
    if (this.maxY != 0) {
      // Example: with maxY 0.5, a y of 0.52 is set back to 0.5; x and z are kept.
      if (transform.position.y > this.maxY) {
        transform.position = new Vector3(transform.position.x, maxY, transform.position.z);
      }
    }

    if (Application.loadedLevelName == "singleplayer"
      || Application.loadedLevelName == "multiplayer") {
      // With controls locked, an indicator at the reduced 0.09 scale drops to alpha 0.2; otherwise
      // it is fully opaque.
      if (StaticData.controlManager.isLocked
        && this.round.scale == new Vector3(0.09f, 0.09f, 0.09f)) {
        this.round.color = new Color(1f, 1f, 1f, 0.2f);  
      } else {
        this.round.color = new Color(1, 1, 1, 1);  
      }
    }

	  // The indicator spins at 30 degrees per second when the local player owns the turn and
	  // either this piece has the tag "Button"+turnOwner with no enemy-move power-up active, or it
	  // has another tag while that power-up is active; otherwise it is hidden.
	  if(StaticData.controlManager.player == StaticData.controlManager.turnOwner
			 && "Button" + StaticData.controlManager.turnOwner == tag
			 && !StaticData.specialsManager.isUsingPowerUpToMoveEnemy){
		 this.round.gameObject.SetActive(true);
	   this.round.transform.Rotate(0, 0, 30 * Time.deltaTime);
	  } else if(StaticData.controlManager.player == StaticData.controlManager.turnOwner
         && "Button" + StaticData.controlManager.turnOwner != tag
         && StaticData.specialsManager.isUsingPowerUpToMoveEnemy){
     this.round.gameObject.SetActive(true);
       this.round.transform.Rotate(0, 0, 30 * Time.deltaTime);
    } else {
	   this.round.gameObject.SetActive(false);
	  }
		
    if (isMoving) {
      // Example: at 60 fps (deltaTime about 0.0167), it takes about 31 slow frames to pass 0.5 s.
      if (rigidbody.velocity.magnitude < 0.1f) {
        timeStopped += Time.deltaTime; 
      }

      if (timeStopped > 0.5f) {
        isMoving = false;
        StaticData.controlManager.isLocked = false;
      }
    }
	}
	
	/// <summary>
	/// Diz que o jogador saiu do campo.
	/// </summary>
	public void SetIsOut () {
		isOut = true;
	}

  /// <summary>
  /// Muda para a posição anterior.
  /// </summary>
  public void BackOnePosition() {
    // Does nothing on an empty history; otherwise it restores the newest entry and removes it.
    if (this.historyPositions.Count > 0) {
      transform.position = this.historyPositions[this.historyPositions.Count - 1];
      this.historyPositions.RemoveAt(this.historyPositions.Count - 1);
    }
  }

  /// <summary>
  /// Verifica a distancia de um jogador de outro.
  /// </summary>
  void VerifyDistanceFromOthers() {
    bool verify = true;
    while (verify && this.historyPositions.Count > 0) {
      // 999.9 is the starting value, so with no other pieces the distance check never steps back.
      float distance = 999.9f;
      GameObject[] bp1 = GameObject.FindGameObjectsWithTag("ButtonPlayer1");
      foreach(GameObject b in bp1) {
        if (b != this.gameObject) {
          float d = Vector3.Distance(b.transform.position, this.gameObject.transform.position);
          if (distance > d) {
            distance = d;
          }
        }
      }

      GameObject[] bp2 = GameObject.FindGameObjectsWithTag("ButtonPlayer2");
      foreach(GameObject b in bp2) {
        if (b != this.gameObject) {
          float d = Vector3.Distance(b.transform.position, this.gameObject.transform.position);
          if (distance > d) {
            distance = d;
          }
        }
      }
      // Stepping back repeats until the piece is neither out nor too close, or the history runs
      // empty.
      if (this.isOut) {
        this.isOut = false;
        BackOnePosition();
        verify = true;
      } else if (distance < this.minDistanceToBack) {
        BackOnePosition();
        verify = true;
      } else {
        verify = false;
      }
    }
  }

	IEnumerator 	WaitToLoseTurn(){
		yield return new WaitForSeconds(2);
		// Starts controlManager.ChangeTurn two seconds after this coroutine begins.
		StartCoroutine(StaticData.controlManager.ChangeTurn());
	}
	
	/// <summary>
  /// Método chamado quando uma colisão é detectada.
	/// </summary>	
	void OnCollisionEnter(Collision collision) {
      if (isMoving) {
        if (collision.collider.gameObject.tag == "Ball") {
          if (!touchedBall) {
            if (gameObject.tag == "ButtonPlayer1") {
              StaticData.controlManager.AddToqueTime1();
            }
            else if (gameObject.tag == "ButtonPlayer2") {
              StaticData.controlManager.AddToqueTime2();
            }
          }
          // Set after any ball contact, so later touches in the same shot are not counted again.
          touchedBall = true;
        }
        else if (collision.collider.gameObject.tag == "ButtonPlayer1" || 
          collision.collider.gameObject.tag == "ButtonPlayer2"){
  
          // The squared relative speed is capped at 4 and divided by 4, giving 0 to 1. Example:
          // speed 1.5 gives 2.25 and volume 0.5625; speed 3 gives 9, capped to 4, volume 1.
          float volume = collision.relativeVelocity.sqrMagnitude;
          if(volume > 4){
            volume = 4;
          }
          volume /= 4;
          StaticData.audioManager.PlayButtonTouch(volume);
        }
      }
    }
 }
