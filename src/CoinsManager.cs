using System.Collections;

using UnityEngine;

/// <summary>
/// Classe referente ao gerenciador de moedas.
/// </summary>
public class CoinsManager : MonoBehaviour {
  private const int coinsToWinner = 3;
  private const int coinsToLoser = 0;
  private const int coinsToDraw = 1;
  private const int coinsToDisconnect = 0;
  private const int typeWinner = 1;
  private const int typeLoser = 2;
  private const int typeDraw = 3;
  private const int typeDisconnect = 4;
  private const int typeBuySpecial = 5;
  private const int typeBuyTeam = 6;
  private const int typeBuyStadium = 7;
  private const int typeBuyInapp = 8;

  public GameObject coinsBox;
  public tk2dTextMesh quantity;
  public GameObject modifierPrefab;
  public GameObject waypointModifier;
  public bool isPending = false;

  /// <summary>
  /// Método invocado no primeiro frame.
  /// </summary>
  void Awake () {
    // The manager survives scene loads, and Start registers it in StaticData.
    DontDestroyOnLoad(gameObject);
  }

  /// <summary>
  /// Iinicialização.
  /// </summary>
  void Start () {
    StaticData.coinsManager = this;
  }

  /// <summary>
  /// Atualizações ao quadro.
  /// </summary>
  void Update () {
    if (StaticData.isSinglePlayer) {
      coinsBox.SetActive(false);
    }
    else {
      coinsBox.SetActive(true);
    }
  }

  /// <summary>
  /// Atualiza o valor monetário exibido na tela.
  /// </summary>
  public void UpdateCoins () {
    this.quantity.text = StaticData.user.coins.ToString();
    this.quantity.Commit();
  }

  /// <summary>
  /// Adiciona uma quantidade de moedas a conta do usuario.
  /// </summary>
  public void AddCoins(User user, int quant) {
    GameObject modifier = (GameObject)Instantiate(modifierPrefab, waypointModifier.transform.position, modifierPrefab.transform.rotation);
    tk2dTextMesh tMesh = modifier.GetComponent<tk2dTextMesh>();
    
    // Only positive amounts get a "+"; zero and negative amounts show their own sign.
    if (quant > 0) {
      tMesh.text = "+" + quant.ToString();
    }
    else {
      tMesh.text = quant.ToString();
    }

    tMesh.Commit();
    
    // The label slides 0.2 to the right over 1 s and is destroyed at 1.2 s, after the tween ends.
    iTween.MoveTo(tMesh.gameObject, iTween.Hash("x", tMesh.gameObject.transform.position.x + 0.2f,
      "time", 1f, "easeType", "easeInOutBack"));
    GameObject.Destroy(modifier, 1.2f);
    // Every amount passed in here is recorded with the in-app type, whatever its sign.
    StartCoroutine(AddCoins(user, quant, typeBuyInapp, string.Empty));
  }

  /// <summary>
  /// Usuário ganhou uma partida.
  /// </summary>
  public void UserWin(User user) {
    StartCoroutine(AddCoins(user, coinsToWinner, typeWinner, string.Empty));
  }

  /// <summary>
  /// Usuário perdeu uma partida.
  /// </summary>
  public void UserLose(User user) {
    StartCoroutine(AddCoins(user, coinsToLoser, typeLoser, string.Empty));
  }

  /// <summary>
  /// Usuário empatou uma partida.
  /// </summary>
  public void UserDraw(User user) {
    StartCoroutine(AddCoins(user, coinsToDraw, typeDraw, string.Empty));
  }

  /// <summary>
  /// Usuário desconectou da partida
  /// </summary>
  public void UserDisconnect(User user) {
    StartCoroutine(AddCoins(user, coinsToDisconnect, typeDisconnect, string.Empty));
  }

  /// <summary>
  /// Add loss of coins because of special.
  /// </summary>
  public void AddSpecial(string item, int price) {
    // Purchases are sent as negative amounts, e.g. a price of 50 is sent as -50.
    StartCoroutine(AddCoins(StaticData.user, price * -1, typeBuySpecial, item));
  }

  /// <summary>
  /// Add loss of coins because of stadium.
  /// </summary>
  public void AddStadium(string item, int price) {
    StartCoroutine(AddCoins(StaticData.user, price * -1, typeBuyStadium, item));
  }

  /// <summary>
  /// Add loss of coins because of team.
  /// </summary>
  public void AddTeam(string item, int price) {
    StartCoroutine(AddCoins(StaticData.user, price * -1, typeBuyTeam, item));
  }

  /// <summary>
  /// Adiciona a quantidade de moedas ao usuario.
  /// </summary>
  private IEnumerator AddCoins(User user, int coins, int type, string item) {
    // isPending stays true until the display is refreshed, including when no request is sent.
    this.isPending = true;
    if (StaticData.canReceivePoints) {
      WWWForm wForm = new WWWForm();
      wForm.AddField("username", user.getUser());
      wForm.AddField("coins", coins);
      wForm.AddField("id_user", user.getId());
      wForm.AddField("coins_type", type);
      wForm.AddField("item", item);
      wForm.AddField("hash", StaticData.hash);

      WWW www = new WWW(StaticData.url + StaticData.urlCoins, wForm);
      yield return www;

      // A request with a transport error is retried every second without limit.
      while (www.error != null) {
        Debug.Log(www.error);
        yield return new WaitForSeconds(1f);
        www = new WWW(StaticData.url + StaticData.urlCoins, wForm);
        yield return www;
      }
      // A reply other than "1" is logged and leaves the local balance unchanged.
      if (www.text != "1") {
        Debug.LogError(www.text);
      }
      else {
        // The local balance changes only after the server has confirmed.
        user.coins += coins;
        StartCoroutine(StaticData.lobbyManager.UpdateUserData());
      }
    }
    // The display is refreshed even when points cannot be received.
    this.UpdateCoins();
    this.isPending = false;
  }
}
