/*
 * Runs the pre-match room screen, where the local player picks a team, a stadium and up to three
 * specials, then readies up. Team buttons go through ChangeTeamTexture and then ChangePlayer1Team.
 * The stadium arrows move an index that UpdateSelectedField displays, UpdateMiniField commits that
 * choice, and AddSpecial and RemoveSpecial fill or clear three slots mirrored in StaticData.
 * Online, Ready publishes the choices as Photon player properties and sends SetTeam, SetField and
 * Player2Ready to the other client; once both ready flags are set, both sides run CountDown, and
 * then the master client fires LoadLevel on everyone. In single-player or training, Ready stores
 * both teams and the field in StaticData and counts down locally before loading the singleplayer
 * scene. Most edits only apply while the cancel button object is active, and CountDown deactivates
 * it, so choices freeze once the countdown starts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Derives from Photon.MonoBehaviour so that the photonView used for every RPC call below is
/// available.
/// </summary>
public class RoomManager : Photon.MonoBehaviour
{
#region Objects

    /// <summary>
    /// Only Surrender's training branch toggles these two panels, showing the lobby and hiding this
    /// room.
    /// </summary>
    public GameObject roomPanel;
    public GameObject lobbyPanel;
    /// <summary>
    /// Filled from Photon in UpdateRoomData, with the local name in the first label and the first
    /// other player's name in the second.
    /// </summary>
    public tk2dTextMesh player1Name;
    public tk2dTextMesh player2Name;
    /// <summary>
    /// These labels also hold selection state: an empty text means no team has been chosen yet, and
    /// two equal texts block readiness in Ready, VerifyReady and VerifyCanBeReady.
    /// </summary>
    public tk2dTextMesh team1Name;
    public tk2dTextMesh team2Name;
    public tk2dTextMesh player1Ready;
    public tk2dTextMesh player2Ready;
    /// <summary>
    /// Local ready flag; besides the handshake it drives Update, which slides the ready and cancel
    /// buttons.
    /// </summary>
    public bool isPlayer1Ready;
    /// <summary>
    /// Set only by the Player2Ready RPC, so it reflects what the other client last reported.
    /// </summary>
    public bool isPlayer2Ready;
    /// <summary>
    /// Update slides both buttons between buttonShowPos and buttonHidePos, and the cancel button's
    /// active state gates nearly every edit in this class.
    /// </summary>
    public tk2dButton readyButton;
    public tk2dButton cancelButton;
    public Transform buttonShowPos;
    public Transform buttonHidePos;
    /// <summary>
    /// Shared status line used for validation errors and for the countdown text, so a later write
    /// replaces an earlier one.
    /// </summary>
    public tk2dTextMesh message;
    /// <summary>
    /// The mainTexture on these objects is the team choice itself: null means unchosen, and the
    /// texture name is the resource key sent over the network and stored for single-player.
    /// </summary>
    public GameObject botao1;
    public GameObject botao2;
    public GameObject teamsGroup;
    public GameObject fieldsGroup;
    public GameObject specialsGroup;
    /// <summary>
    /// Index-parallel with tabsText: 0 is teams, 1 is stadium and 2 is specials, matching the
    /// values Team, Stadium and Specials pass to ChangeTabColors; tabsText needs at least as many
    /// entries as tabs.
    /// </summary>
    public List<GameObject> tabs = new List<GameObject>();
    public List<tk2dTextMesh> tabsText = new List<tk2dTextMesh>();
    /// <summary>
    /// Mini stadium previews, own choice in team1Field and the opponent's in team2Field, each
    /// hidden until a field is chosen or received.
    /// </summary>
    public tk2dSprite team1Field;
    public tk2dSprite team2Field;
    public tk2dTextMesh fieldNameText;
    public tk2dTextMesh fieldCountryText;
    public tk2dSprite fieldFlag;
    /// <summary>
    /// Shows the full field texture of the current carousel entry and is only visible on the
    /// stadium tab.
    /// </summary>
    public GameObject mesa;
    public Transform waypointSpecial1;
    public Transform waypointSpecial2;
    public Transform waypointSpecial3;
    /// <summary>
    /// The instantiated special in each slot, kept so that RemoveSpecial can match and destroy it
    /// and LoadLevel can report its name.
    /// </summary>
    private Special special1;
    private Special special2;
    private Special special3;
    /// <summary>
    /// Shown only in single-player or training, where it points at the team slot the next pick will
    /// fill.
    /// </summary>
    public GameObject arrow;
    public Transform waypointArrow1;
    public Transform waypointArrow2;
    /// <summary>
    /// Parent for the special objects created by AddSpecial.
    /// </summary>
    public GameObject boxPlayer1;
    public GameObject boxPlayer2;
    /// <summary>
    /// Paired by index with fieldsCountries, so entry i of both lists describes one stadium; both
    /// are filled in Start.
    /// </summary>
    private List<string> fieldsNames = new List<string>();
    private List<string> fieldsCountries = new List<string>();

    /// <summary>
    /// Carousel index into the two field lists; the starting value 2 selects "calango" with
    /// "brazil" in Start's order.
    /// </summary>
    private int selectedField = 2;
    /// <summary>
    /// Stays empty until UpdateMiniField sets it to "campo-&lt;country&gt;-&lt;name&gt;", e.g.
    /// "campo-brazil-calango"; VerifyCanBeReady refuses to ready while it is empty.
    /// </summary>
    public string fieldName = string.Empty;

    /// <summary>
    /// Picks which team slot a team button fills in single-player or training; online the local
    /// player always fills the first slot.
    /// </summary>
    public bool isChoosingTeam1 = true;
    public StoreLock stadiumStoreLock;
#endregion

    /// <summary>
    /// Switches to the teams tab while edits are allowed, hiding the field table and the store lock
    /// that belong to the stadium tab.
    /// </summary>
    public void Team() {
        if (cancelButton.gameObject.activeSelf) {
            teamsGroup.SetActive(true);
            fieldsGroup.SetActive(false);
            specialsGroup.SetActive(false);
            mesa.SetActive(false);
            stadiumStoreLock.gameObject.SetActive(false);

            ChangeTabColors(0);
        }
    }

    /// <summary>
    /// Besides switching tabs, refreshes the carousel so the table texture and labels match
    /// selectedField; ChangePlayer1Team calls this automatically after a first team pick.
    /// </summary>
    public void Stadium() {
        if (cancelButton.gameObject.activeSelf) {
            teamsGroup.SetActive(false);
            fieldsGroup.SetActive(true);
            specialsGroup.SetActive(false);
            mesa.SetActive(true);
            stadiumStoreLock.gameObject.SetActive(true);
            UpdateSelectedField();

            ChangeTabColors(1);
        }
    }

    /// <summary>
    /// Switches to the specials tab under the same cancel-button condition as the other two tabs.
    /// </summary>
    public void Specials() {
        if (cancelButton.gameObject.activeSelf) {
            teamsGroup.SetActive(false);
            fieldsGroup.SetActive(false);
            specialsGroup.SetActive(true);
            mesa.SetActive(false);
            stadiumStoreLock.gameObject.SetActive(false);

            ChangeTabColors(2);
        }
    }

	/// <summary>
	/// Registers this instance in StaticData.roomManager, the reference ChangePlayer1Team later
	/// uses to flip isChoosingTeam1.
	/// </summary>
	void Start ()
    {
        StaticData.roomManager = this;
        StaticData.canReceivePoints = true;
        
        // The two lists below must keep the same length (twelve) and order, since every lookup
        // reads both at one index; two stadiums share "brazil".
        fieldsNames.Add("santarosa");
        fieldsNames.Add("brosno");
        fieldsNames.Add("calango");
        fieldsNames.Add("culemborg");
        fieldsNames.Add("freiburg");
        fieldsNames.Add("himawari");
        fieldsNames.Add("fricazza");
        fieldsNames.Add("kumbo");
        fieldsNames.Add("saignant");
        fieldsNames.Add("trafalgar");
        fieldsNames.Add("tupinambas");
        fieldsNames.Add("zarangollo");

        fieldsCountries.Add("argentina");
        fieldsCountries.Add("russia");
        fieldsCountries.Add("brazil");
        fieldsCountries.Add("netherlands");
        fieldsCountries.Add("germany");
        fieldsCountries.Add("japan");
        fieldsCountries.Add("italy");
        fieldsCountries.Add("cameroon");
        fieldsCountries.Add("france");
        fieldsCountries.Add("england");
        fieldsCountries.Add("brazil");
        fieldsCountries.Add("spain");
	}

    /// <summary>
    /// Leaves the room screen, first clearing the three special slots held in StaticData.
    /// </summary>
    private void Surrender()
    {
        StaticData.special1 = 0;
        StaticData.special2 = 0;
        StaticData.special3 = 0;

        // Online: leave the Photon room if there is one, then load the main menu through Photon
        // while still connected, or through the loading manager otherwise.
        if (StaticData.isSinglePlayer == false && StaticData.isTraining == false) {
            if (PhotonNetwork.room != null) {
                PhotonNetwork.LeaveRoom();
            }
            if (PhotonNetwork.connected) {
                PhotonNetwork.LoadLevel("mainmenu");
            } else {
                StaticData.loadingManager.LoadLevel("mainmenu");
            }
        } else if (StaticData.isTraining == false) {
            StaticData.startManager.Startmenu();
        } else {
            lobbyPanel.SetActive(true);
            StaticData.startManager.singleplayerPanel.SetActive(false);
            roomPanel.SetActive(false);
            StaticData.mainMenuManager.SetLobby();
        }
    }

    /// <summary>
    /// Readies the local player after VerifyCanBeReady passes, with a separate early cancel if both
    /// team labels match.
    /// </summary>
    private void Ready()
    {
        if (VerifyCanBeReady()) {
            if (team1Name.text == team2Name.text) {
                Cancel();
                message.text = I2.Loc.ScriptLocalization.Get("choose different team");
                message.Commit();
            } else {
                message.text = string.Empty;
                message.Commit();

                isPlayer1Ready = true;
                player1Ready.text = StaticData.colorGreen + I2.Loc.ScriptLocalization.Get("READY");
                player1Ready.Commit();

                if (!StaticData.isSinglePlayer && !StaticData.isTraining) {
                    // Edits the player's current property table in place and then pushes it with
                    // SetCustomProperties; the branch keys on "team" alone, so all eight keys are
                    // assumed to be present or absent together.
                    ExitGames.Client.Photon.Hashtable setPlayerCustomProperties = PhotonNetwork.player.customProperties;
                    if (setPlayerCustomProperties.ContainsKey("team")) {
                        setPlayerCustomProperties["team"] = botao1.renderer.material.mainTexture.name;
                        setPlayerCustomProperties["field"] = fieldName;
                        setPlayerCustomProperties["id"] = StaticData.user.getId();
                        setPlayerCustomProperties["user"] = StaticData.user.getUser();
                        setPlayerCustomProperties["score"] = StaticData.user.getScore();
                        setPlayerCustomProperties["coins"] = StaticData.user.getCoins();
                        setPlayerCustomProperties["formation"] = StaticData.user.getFormation();
                        setPlayerCustomProperties["onfield"] = "false";
                    } else {
                        setPlayerCustomProperties.Add("team",botao1.renderer.material.mainTexture.name);
                        setPlayerCustomProperties.Add("field",fieldName);
                        setPlayerCustomProperties.Add("id",StaticData.user.getId());
                        setPlayerCustomProperties.Add("user",StaticData.user.getUser());
                        setPlayerCustomProperties.Add("score",StaticData.user.getScore());
                        setPlayerCustomProperties.Add("coins",StaticData.user.getCoins());
                        setPlayerCustomProperties.Add("formation",StaticData.user.getFormation());
                        setPlayerCustomProperties.Add("onfield","false");
                    }

                    PhotonNetwork.player.SetCustomProperties(setPlayerCustomProperties);

                    // Sent in this order so that the receiver has applied the team and field
                    // before Player2Ready runs its VerifyReady, which compares team names.
                    photonView.RPC("SetTeam", PhotonTargets.Others, new object[] { setPlayerCustomProperties["team"] });
                    photonView.RPC("SetField", PhotonTargets.Others, new object[] { setPlayerCustomProperties["field"] });
                    photonView.RPC("Player2Ready", PhotonTargets.Others, new object[] { isPlayer1Ready });
                } else {
                    // Single-player and training skip the network: both team keys and the field go
                    // into StaticData for the singleplayer scene, and the countdown starts at
                    // once.
                    StaticData.singleplayerTeam1 = botao1.renderer.material.mainTexture.name;
                    StaticData.singleplayerTeam2 = botao2.renderer.material.mainTexture.name;
                    StaticData.singleplayerField = fieldName;

                    StartCoroutine(CountDown());
                }
            }
        }
    }

    /// <summary>
    /// Drops the local ready flag; almost every edit calls this first, so changing any choice
    /// un-readies the player. Online it also updates the label, tells the other client and clears
    /// StaticData.enemy; offline only the flag changes.
    /// </summary>
    private void Cancel()
    {
        isPlayer1Ready = false;

        if (!StaticData.isSinglePlayer && !StaticData.isTraining) {
            player1Ready.text = StaticData.colorYellow + I2.Loc.ScriptLocalization.Get("WAITING");
            player1Ready.Commit();
            photonView.RPC("Player2Ready", PhotonTargets.Others, new object[] { isPlayer1Ready });
            StaticData.enemy = null;
        }
    }

    /// <summary>
    /// Runs on each received Player2Ready. When both flags are true it starts the countdown on the
    /// other client by RPC and on this one directly, so both count down together; for example, if B
    /// is already ready and A readies, B receives Player2Ready(true) and sends BeSureCanBeReady to
    /// A.
    /// </summary>
    private void VerifyReady()
    {
        if (isPlayer1Ready && player1Name.text == player2Name.text) {
            Cancel();
            message.text = I2.Loc.ScriptLocalization.Get("choose different team");
        }

        if (isPlayer1Ready && isPlayer2Ready) {
            photonView.RPC("BeSureCanBeReady", PhotonTargets.Others, null);
            BeSureCanBeReady();
        } else {
            // Not both ready yet: two equal, non-empty team labels cancel the local ready state.
            if (team1Name.text != string.Empty && team1Name.text == team2Name.text) {
                Cancel();
                message.text = I2.Loc.ScriptLocalization.Get("choose different team");
            }
        }
        message.Commit();
    }

    /// <summary>
    /// Checks run in order and only the first failure is reported: own team, opponent
    /// (single-player and training only), stadium, then duplicate teams. The message is committed
    /// either way, so on success it keeps whatever text it had.
    /// </summary>
    private bool VerifyCanBeReady()
    {
        bool canBeReady = true;

        if (botao1.renderer.material.mainTexture == null) {
            canBeReady = false;
            message.text = I2.Loc.ScriptLocalization.Get("You must choose a team");
        } else if ((StaticData.isSinglePlayer || StaticData.isTraining) && botao2.renderer.material.mainTexture == null) {
            canBeReady = false;
            message.text = I2.Loc.ScriptLocalization.Get("You must choose your opponent");
        } else if (fieldName == string.Empty) {
            canBeReady = false;
            message.text = I2.Loc.ScriptLocalization.Get("You must choose a stadium");
        } else if (team1Name.text == team2Name.text) {
            canBeReady = false;
            Cancel();
            message.text = I2.Loc.ScriptLocalization.Get("choose different team");
        }

        message.Commit();
        return canBeReady;
    }
    
    /// <summary>
    /// Resets the room for a fresh pairing: names from Photon, no field, empty special slots and no
    /// team textures. It needs at least one other player, because it reads otherPlayers[0].
    /// </summary>
    public void UpdateRoomData() {

        player1Name.text = PhotonNetwork.playerName;
        player2Name.text = PhotonNetwork.otherPlayers[0].name;
        player1Name.Commit();
        player2Name.Commit();

        team1Field.gameObject.SetActive(false);
        fieldName = string.Empty;

        special1 = null;
        special2 = null;
        special3 = null;
        StaticData.special1 = 0;
        StaticData.special2 = 0;
        StaticData.special3 = 0;

        team2Field.gameObject.SetActive(false);

        botao2.renderer.material.mainTexture = null;
        botao1.renderer.material.mainTexture = null;
    }

    /// <summary>
    /// Photon calls this when a player leaves the room, so the remaining client surrenders and
    /// leaves as well.
    /// </summary>
    private void OnPhotonPlayerDisconnected(PhotonPlayer player)
    {
        Surrender();
    }

    /// <summary>
    /// Receives the opponent's field key and shows its "-mini" sprite, using the same naming as
    /// UpdateMiniField.
    /// </summary>
    [RPC]
    private void SetField(string texture) {
        team2Field.SetSprite(texture+"-mini");
        team2Field.gameObject.SetActive(true);
    }

    /// <summary>
    /// Loads the opponent's team texture from "selecoes/&lt;key&gt;" and labels it through getName
    /// using the loaded texture's name, which is the same key.
    /// </summary>
    [RPC]
    private void SetTeam(string texture)
    {
        botao2.renderer.material.mainTexture = (Texture2D)Resources.Load("selecoes/"+texture, typeof(Texture2D));
        ChangePlayer2Team(getName(botao2.renderer.material.mainTexture.name));
    }
    /// <summary>
    /// Sent by the master client to all clients. It logs the chosen team, field and each filled
    /// special slot through GA.API.Design, then pauses Photon's message queue before Photon loads
    /// the multiplayer scene, so incoming messages wait until that scene is set up.
    /// </summary>
    [RPC]
    private void LoadLevel()
    {
        GA.API.Design.NewEvent("TeamChosen:"+botao1.renderer.material.mainTexture.name);
        GA.API.Design.NewEvent("FieldChosen:+"+fieldName);
        if (special1 != null) {
            GA.API.Design.NewEvent("SpecialChosen:"+special1.specialName);
        }
        if (special2 != null) {
            GA.API.Design.NewEvent("SpecialChosen:"+special2.specialName);
        }
        if (special3 != null) {
            GA.API.Design.NewEvent("SpecialChosen:"+special3.specialName);
        }
        PhotonNetwork.isMessageQueueRunning = false;
        PhotonNetwork.LoadLevel("multiplayer");
    }

    /// <summary>
    /// Called locally and by RPC from VerifyReady, so that both clients enter the same countdown.
    /// </summary>
    [RPC]
    private void BeSureCanBeReady()
    {
        StartCoroutine(CountDown());
    }

    /// <summary>
    /// Hides the cancel button first, which freezes tabs, teams, fields and specials for the
    /// roughly three seconds that follow.
    /// </summary>
    private IEnumerator CountDown()
    {
        cancelButton.gameObject.SetActive(false);
        message.text = "3...";
        message.Commit();
        yield return new WaitForSeconds(1f);
        message.text = "2...";
        message.Commit();
        yield return new WaitForSeconds(1f);
        message.text = "1...";
        message.Commit();
        yield return new WaitForSeconds(1f);
        message.text = I2.Loc.ScriptLocalization.Get("GO!!!");
        message.Commit();

        // Choices are checked again after the countdown; only if they still pass does online play
        // go to StartGame and offline play load the singleplayer scene.
        if (VerifyCanBeReady()) {

            if (!StaticData.isSinglePlayer && !StaticData.isTraining) {
                StartGame();
            } else {
                StaticData.loadingManager.LoadLevel("singleplayer");
            }

        }
        yield return new WaitForSeconds(0.1f);

    }

    /// <summary>
    /// Only the master client acts here: it republishes the same eight properties and sends
    /// LoadLevel to all clients, itself included. Other clients do nothing and wait for that RPC.
    /// </summary>
    private void StartGame()
    {
        if (PhotonNetwork.isMasterClient) {
            ExitGames.Client.Photon.Hashtable setPlayerCustomProperties = PhotonNetwork.player.customProperties;

            if (setPlayerCustomProperties.ContainsKey("team")) {
                setPlayerCustomProperties["team"] = botao1.renderer.material.mainTexture.name;
                setPlayerCustomProperties["field"] = fieldName;
                setPlayerCustomProperties["id"] = StaticData.user.getId();
                setPlayerCustomProperties["user"] = StaticData.user.getUser();
                setPlayerCustomProperties["score"] = StaticData.user.getScore();
                setPlayerCustomProperties["coins"] = StaticData.user.getCoins();
                setPlayerCustomProperties["formation"] = StaticData.user.getFormation();
                setPlayerCustomProperties["onfield"] = "false";
            } else {
                setPlayerCustomProperties.Add("team",botao1.renderer.material.mainTexture.name);
                setPlayerCustomProperties.Add("field",fieldName);
                setPlayerCustomProperties.Add("id",StaticData.user.getId());
                setPlayerCustomProperties.Add("user",StaticData.user.getUser());
                setPlayerCustomProperties.Add("score",StaticData.user.getScore());
                setPlayerCustomProperties.Add("coins",StaticData.user.getCoins());
                setPlayerCustomProperties.Add("formation",StaticData.user.getFormation());
                setPlayerCustomProperties.Add("onfield","false");
            }

            PhotonNetwork.player.SetCustomProperties(setPlayerCustomProperties);
            
            photonView.RPC("LoadLevel", PhotonTargets.All, null);
        }
    }

    /// <summary>
    /// Mirrors the other client's ready state. Becoming not ready also clears the opponent's team
    /// texture, label and mini field, so Ready must send SetTeam and SetField again; VerifyReady
    /// then rechecks the pair.
    /// </summary>
    [RPC]
    private void Player2Ready(bool ready)
    {
        isPlayer2Ready = ready;
        if (isPlayer2Ready) {
            player2Ready.text = StaticData.colorGreen + I2.Loc.ScriptLocalization.Get("READY");
        } else {
            player2Ready.text = StaticData.colorYellow + I2.Loc.ScriptLocalization.Get("WAITING");
            botao2.renderer.material.mainTexture = null;
            team2Name.text = string.Empty;
            team2Field.gameObject.SetActive(false);
        }
        player1Ready.Commit();
        player2Ready.Commit();
        team2Name.Commit();
        VerifyReady();
    }

    /// <summary>
    /// Each Lerp moves a fraction of the remaining distance equal to deltaTime*3, about 5% per
    /// frame at 60 fps, so objects ease toward their targets without ever snapping.
    /// </summary>
    void Update()
    {
        if (isPlayer1Ready) {
            readyButton.gameObject.transform.position = Vector3.Lerp(readyButton.gameObject.transform.position, buttonHidePos.position, Time.deltaTime*3);
            cancelButton.gameObject.transform.position = Vector3.Lerp(cancelButton.gameObject.transform.position, buttonShowPos.position, Time.deltaTime*3);
        } else {
            readyButton.gameObject.transform.position = Vector3.Lerp(readyButton.gameObject.transform.position, buttonShowPos.position, Time.deltaTime*3);
            cancelButton.gameObject.transform.position = Vector3.Lerp(cancelButton.gameObject.transform.position, buttonHidePos.position, Time.deltaTime*3);
        }

        if (StaticData.isSinglePlayer || StaticData.isTraining) {
            arrow.SetActive(true);
        } else {
            arrow.SetActive(false);
        }

        if (isChoosingTeam1) {
            arrow.transform.position = Vector3.Lerp(arrow.transform.position, waypointArrow1.position, Time.deltaTime*3);
        } else {
            arrow.transform.position = Vector3.Lerp(arrow.transform.position, waypointArrow2.position, Time.deltaTime*3);
        }
    }

    /// <summary>
    /// Applies a picked team label after ChangeTeamTexture has already set the texture. Offline
    /// trace: with both labels empty and isChoosingTeam1 true, the first pick fills team 1 and
    /// flips the flag to false. The second pick then fills team 2, whose label was empty, so the
    /// stadium tab opens. Later picks keep replacing team 2.
    /// </summary>
    private void ChangePlayer1Team(string newName)
    {
        if (cancelButton.gameObject.activeSelf) {
            Cancel();
            if (StaticData.isSinglePlayer || StaticData.isTraining) {
                if (isChoosingTeam1) {
                    if (team1Name.text == string.Empty && team2Name.text == string.Empty) {
                        StaticData.roomManager.isChoosingTeam1 = false;
                    } else if (team1Name.text == string.Empty) {
                        Stadium();
                    }
                    team1Name.text = newName;
                    team1Name.Commit();
                } else {
                    if (team1Name.text == string.Empty && team2Name.text == string.Empty) {
                        StaticData.roomManager.isChoosingTeam1 = true;
                    } else if (team2Name.text == string.Empty) {
                        Stadium();
                    }
                    team2Name.text = newName;
                    team2Name.Commit();
                }
            } else {
                // Online there is one slot, and the first pick moves the player on to the stadium
                // tab.
                if (team1Name.text == string.Empty) {
                    Stadium();
                }
                team1Name.text = newName;
                team1Name.Commit();
            }
        }
    }

    /// <summary>
    /// Label-only update for the opponent's team; the texture is set by the caller.
    /// </summary>
    private void ChangePlayer2Team(string newName)
    {
        team2Name.text = newName;
        team2Name.Commit();
    }

    /// <summary>
    /// Highlights tab j and dims the rest; a j outside the list dims every tab.
    /// </summary>
    private void ChangeTabColors(int j)
    {
        for (int i = 0; i < tabs.Count; i++)
        {
            if (j == i) {
                tabs[i].renderer.enabled = true;
                tabsText[i].color = Color.yellow;
            } else {
                tabs[i].renderer.enabled = false;
                tabsText[i].color = Color.white;
            }
        }
    }

    /// <summary>
    /// Maps a resource key to its localized display label. An unknown key returns the empty string,
    /// which the rest of the class treats as "no team". It also labels stadium countries, and every
    /// key in fieldsCountries has an entry here.
    /// </summary>
    public string getName(string oldName)
    {
        if (oldName == "algeria") {
            return I2.Loc.ScriptLocalization.Get("Team Algeria");
        } else if (oldName == "argentina") {
            return I2.Loc.ScriptLocalization.Get("Team Argentina");
        } else if (oldName == "australia") {
            return I2.Loc.ScriptLocalization.Get("Team Australia");
        } else if (oldName == "belgium") {
            return I2.Loc.ScriptLocalization.Get("Team Belgium");
        } else if (oldName == "bosnia") {
            return I2.Loc.ScriptLocalization.Get("Team Bosnia");
        } else if (oldName == "brazil") {
            return I2.Loc.ScriptLocalization.Get("Team Brazil");
        } else if (oldName == "bulgaria") {
            return I2.Loc.ScriptLocalization.Get("Team Bulgaria");
        } else if (oldName == "cameroon") {
            return I2.Loc.ScriptLocalization.Get("Team Cameroon");
        } else if (oldName == "chile") {
            return I2.Loc.ScriptLocalization.Get("Team Chile");
        } else if (oldName == "china") {
            return I2.Loc.ScriptLocalization.Get("Team China");
        } else if (oldName == "colombia") {
            return I2.Loc.ScriptLocalization.Get("Team Colombia");
        } else if (oldName == "costarica") {
            return I2.Loc.ScriptLocalization.Get("Team Costa Rica");
        } else if (oldName == "croatia") {
            return I2.Loc.ScriptLocalization.Get("Team Croatia");
        } else if (oldName == "czechrepublic") {
            return I2.Loc.ScriptLocalization.Get("Team Czech Republic");
        } else if (oldName == "denmark") {
            return I2.Loc.ScriptLocalization.Get("Team Denmark");
        } else if (oldName == "ecuador") {
            return I2.Loc.ScriptLocalization.Get("Team Ecuador");
        } else if (oldName == "egypt") {
            return I2.Loc.ScriptLocalization.Get("Team Egypt");
        } else if (oldName == "england") {
            return I2.Loc.ScriptLocalization.Get("Team England");
        } else if (oldName == "france") {
            return I2.Loc.ScriptLocalization.Get("Team France");
        } else if (oldName == "germany") {
            return I2.Loc.ScriptLocalization.Get("Team Germany");
        } else if (oldName == "ghana") {
            return I2.Loc.ScriptLocalization.Get("Team Ghana");
        } else if (oldName == "greece") {
            return I2.Loc.ScriptLocalization.Get("Team Greece");
        } else if (oldName == "honduras") {
            return I2.Loc.ScriptLocalization.Get("Team Honduras");
        } else if (oldName == "hungary") {
            return I2.Loc.ScriptLocalization.Get("Team Hungary");
        } else if (oldName == "iran") {
            return I2.Loc.ScriptLocalization.Get("Team Iran");
        } else if (oldName == "italy") {
            return I2.Loc.ScriptLocalization.Get("Team Italy");
        } else if (oldName == "ivorycoast") {
            return I2.Loc.ScriptLocalization.Get("Team Ivory Coast");
        } else if (oldName == "japan") {
            return I2.Loc.ScriptLocalization.Get("Team Japan");
        } else if (oldName == "mexico") {
            return I2.Loc.ScriptLocalization.Get("Team Mexico");
        } else if (oldName == "netherlands") {
            return I2.Loc.ScriptLocalization.Get("Team Netherlands");
        } else if (oldName == "newzealand") {
            return I2.Loc.ScriptLocalization.Get("Team New Zealand");
        } else if (oldName == "nigeria") {
            return I2.Loc.ScriptLocalization.Get("Team Nigeria");
        } else if (oldName == "paraguay") {
            return I2.Loc.ScriptLocalization.Get("Team Paraguay");
        } else if (oldName == "portugal") {
            return I2.Loc.ScriptLocalization.Get("Team Portugal");
        } else if (oldName == "russia") {
            return I2.Loc.ScriptLocalization.Get("Team Russia");
        } else if (oldName == "southkorea") {
            return I2.Loc.ScriptLocalization.Get("Team South Korea");
        } else if (oldName == "spain") {
            return I2.Loc.ScriptLocalization.Get("Team Spain");
        } else if (oldName == "sweden") {
            return I2.Loc.ScriptLocalization.Get("Team Sweden");
        } else if (oldName == "switzerland") {
            return I2.Loc.ScriptLocalization.Get("Team Switzerland");
        } else if (oldName == "turkey") {
            return I2.Loc.ScriptLocalization.Get("Team Turkey");
        } else if (oldName == "unitedstates") {
            return I2.Loc.ScriptLocalization.Get("Team United States");
        } else if (oldName == "uruguay") {
            return I2.Loc.ScriptLocalization.Get("Team Uruguay");
        }
        return string.Empty;
    }

    /// <summary>
    /// Offline, the slot follows isChoosingTeam1; online it is always the first slot. The key is
    /// both the resource path under "selecoes/" and the team value later sent over the network.
    /// </summary>
    private void ChangeTeamTexture(string teamNameToBeChanged)
    {
        if (cancelButton.gameObject.activeSelf == true) {
            if (isChoosingTeam1 || (!StaticData.isSinglePlayer && !StaticData.isTraining)) {
                botao1.renderer.material.mainTexture = (Texture2D)Resources.Load("selecoes/"+teamNameToBeChanged, typeof(Texture2D));
            } else {
                botao2.renderer.material.mainTexture = (Texture2D)Resources.Load("selecoes/"+teamNameToBeChanged, typeof(Texture2D));
            }
        }
    }

    /// <summary>
    /// Team button handler. Like every handler below, it sets the texture before the label, because
    /// ChangePlayer1Team may flip isChoosingTeam1 and ChangeTeamTexture must still see the old
    /// slot.
    /// </summary>
    private void Algeria()
    {
        ChangeTeamTexture("algeria");

        ChangePlayer1Team(getName("algeria"));
    }
    private void Argentina()
    {
        ChangeTeamTexture("argentina");
        ChangePlayer1Team(getName("argentina"));
    }
    private void Australia()
    {
        ChangeTeamTexture("australia");
        ChangePlayer1Team(getName("australia"));
    }
    private void Belgium()
    {
        ChangeTeamTexture("belgium");
        ChangePlayer1Team(getName("belgium"));
    }
    private void Bosnia()
    {
        ChangeTeamTexture("bosnia");
        ChangePlayer1Team(getName("bosnia"));
    }
    private void Brazil()
    {
        ChangeTeamTexture("brazil");
        ChangePlayer1Team(getName("brazil"));
    }
    private void Bulgaria()
    {
        ChangeTeamTexture("bulgaria");
        ChangePlayer1Team(getName("bulgaria"));
    }
    private void Cameroon()
    {
        ChangeTeamTexture("cameroon");
        ChangePlayer1Team(getName("cameroon"));
    }
    private void Chile()
    {
        ChangeTeamTexture("chile");
        ChangePlayer1Team(getName("chile"));
    }
    private void China()
    {
        ChangeTeamTexture("china");
        ChangePlayer1Team(getName("china"));
    }
    private void Colombia()
    {
        ChangeTeamTexture("colombia");
        ChangePlayer1Team(getName("colombia"));
    }
    private void Costarica()
    {
        ChangeTeamTexture("costarica");
        ChangePlayer1Team(getName("costarica"));
    }
    private void Croatia()
    {
        ChangeTeamTexture("croatia");
        ChangePlayer1Team(getName("croatia"));
    }
    private void Czechrepublic()
    {
        ChangeTeamTexture("czechrepublic");
        ChangePlayer1Team(getName("czechrepublic"));
    }
    private void Denmark()
    {
        ChangeTeamTexture("denmark");
        ChangePlayer1Team(getName("denmark"));
    }
    private void Ecuador()
    {
        ChangeTeamTexture("ecuador");
        ChangePlayer1Team(getName("ecuador"));
    }
    private void Egypt()
    {
        ChangeTeamTexture("egypt");
        ChangePlayer1Team(getName("egypt"));
    }
    private void England()
    {
        ChangeTeamTexture("england");
        ChangePlayer1Team(getName("england"));
    }
    private void France()
    {
        ChangeTeamTexture("france");
        ChangePlayer1Team(getName("france"));
    }
    private void Germany()
    {
        ChangeTeamTexture("germany");
        ChangePlayer1Team(getName("germany"));
    }
    private void Ghana()
    {
        ChangeTeamTexture("ghana");
        ChangePlayer1Team(getName("ghana"));
    }
    private void Greece()
    {
        ChangeTeamTexture("greece");
        ChangePlayer1Team(getName("greece"));
    }
    private void Honduras()
    {
        ChangeTeamTexture("honduras");
        ChangePlayer1Team(getName("honduras"));
    }
    private void Hungary()
    {
        ChangeTeamTexture("hungary");
        ChangePlayer1Team(getName("hungary"));
    }
    private void Iran()
    {
        ChangeTeamTexture("iran");
        ChangePlayer1Team(getName("iran"));
    }
    private void Italy()
    {
        ChangeTeamTexture("italy");
        ChangePlayer1Team(getName("italy"));
    }
    private void Ivorycoast()
    {
        ChangeTeamTexture("ivorycoast");
        ChangePlayer1Team(getName("ivorycoast"));
    }
    private void Japan()
    {
        ChangeTeamTexture("japan");
        ChangePlayer1Team(getName("japan"));
    }
    private void Mexico()
    {
        ChangeTeamTexture("mexico");
        ChangePlayer1Team(getName("mexico"));
    }
    private void Netherlands()
    {
        ChangeTeamTexture("netherlands");
        ChangePlayer1Team(getName("netherlands"));
    }
    private void Newzealand()
    {
        ChangeTeamTexture("newzealand");
        ChangePlayer1Team(getName("newzealand"));
    }
    private void Nigeria()
    {
        ChangeTeamTexture("nigeria");
        ChangePlayer1Team(getName("nigeria"));
    }
    private void Paraguay()
    {
        ChangeTeamTexture("paraguay");
        ChangePlayer1Team(getName("paraguay"));
    }
    private void Portugal()
    {
        ChangeTeamTexture("portugal");
        ChangePlayer1Team(getName("portugal"));
    }
    private void Russia()
    {
        ChangeTeamTexture("russia");
        ChangePlayer1Team(getName("russia"));
    }
    private void Southkorea()
    {
        ChangeTeamTexture("southkorea");
        ChangePlayer1Team(getName("southkorea"));
    }
    private void Spain()
    {
        ChangeTeamTexture("spain");
        ChangePlayer1Team(getName("spain"));
    }
    private void Sweden()
    {
        ChangeTeamTexture("sweden");
        ChangePlayer1Team(getName("sweden"));
    }
    private void Switzerland()
    {
        ChangeTeamTexture("switzerland");
        ChangePlayer1Team(getName("switzerland"));
    }
    private void Turkey()
    {
        ChangeTeamTexture("turkey");
        ChangePlayer1Team(getName("turkey"));
    }
    private void Unitedstates()
    {
        ChangeTeamTexture("unitedstates");
        ChangePlayer1Team(getName("unitedstates"));
    }
    /// <summary>
    /// Last of the team button handlers, with the same texture-then-label order.
    /// </summary>
    private void Uruguay()
    {
        ChangeTeamTexture("uruguay");
        ChangePlayer1Team(getName("uruguay"));
    }

    /// <summary>
    /// Steps the carousel back and wraps from 0 to the last index, 11 with the current lists.
    /// </summary>
    private void FieldLeft() {
        selectedField--;
        if (selectedField < 0) {
            selectedField = fieldsNames.Count-1;
        }
        UpdateSelectedField();
    }

    /// <summary>
    /// Steps the carousel forward and wraps from the last index back to 0.
    /// </summary>
    private void FieldRight() {
        selectedField++;
        if (selectedField > fieldsNames.Count-1) {
            selectedField = 0;
        }
        UpdateSelectedField();
    }

    /// <summary>
    /// Shows the current carousel entry without choosing it; fieldName is only set by
    /// UpdateMiniField.
    /// </summary>
    public void UpdateSelectedField() {

        string stadiumName = fieldsNames[selectedField];
        fieldFlag.SetSprite(fieldsCountries[selectedField]);
        // Upper-cases the first letter, e.g. "calango" becomes "Calango"; this requires a
        // non-empty stadium name.
        stadiumName = stadiumName.Substring(0,1).ToUpper()+stadiumName.Substring(1,stadiumName.Length-1);

        // Brazilian Portuguese puts the word for stadium first, while other languages put it after
        // the name.
        if (I2.Loc.LocalizationManager.CurrentLanguage == "Portuguese (Brazil)") {
            fieldNameText.text = I2.Loc.ScriptLocalization.Get("Stadium")+" "+stadiumName;
        } else {
            fieldNameText.text = stadiumName+" "+I2.Loc.ScriptLocalization.Get("Stadium");
        }

        stadiumStoreLock.ChangeName(stadiumName);

        fieldNameText.Commit();
        fieldCountryText.text = getName(fieldsCountries[selectedField]);
        fieldCountryText.Commit();

        // Texture path built from both lists, e.g. "fields/campo-brazil-calango" for index 2.
        mesa.renderer.material.mainTexture = (Texture2D)Resources.Load("fields/campo-"+fieldsCountries[selectedField]+"-"+fieldsNames[selectedField], typeof(Texture2D));
    }

    /// <summary>
    /// Commits the carousel entry as the chosen field and shows its mini preview; any earlier ready
    /// state is cancelled first.
    /// </summary>
    public void UpdateMiniField() {
        if (cancelButton.gameObject.activeSelf) {
            Cancel();
            fieldName = "campo-"+fieldsCountries[selectedField]+"-"+fieldsNames[selectedField];
            team1Field.gameObject.SetActive(true);
            team1Field.SetSprite(fieldName+"-mini");
        }
    }

    /// <summary>
    /// Picks uniformly among all objects tagged "Special", since Unity's integer Random.Range
    /// excludes the upper bound. It needs at least one such object.
    /// </summary>
    public void AddRandomSpecial() {
        List<Special> specials = new List<Special>();
        foreach (GameObject specialObject in GameObject.FindGameObjectsWithTag("Special")) {
            specials.Add(specialObject.GetComponent<Special>());
        }
        int randomSpecial = Random.Range(0,specials.Count);
        AddSpecial(specials[randomSpecial]);
    }

    /// <summary>
    /// Fills the first free slot in order 1, 2, 3, where 0 in StaticData marks a free slot, so
    /// special numbers must be nonzero. A duplicate number only shows a message, and when all three
    /// slots are full nothing happens.
    /// </summary>
    public void AddSpecial(Special special) {
        if (cancelButton.gameObject.activeSelf) {
            Cancel();
            if (special.number == StaticData.special1 || special.number == StaticData.special2 || special.number == StaticData.special3) {
                message.text = I2.Loc.ScriptLocalization.Get("Special already chosen");
                message.Commit();
            } else {
                if (StaticData.special1 == 0) {
                    StaticData.special1 = special.number;
                    // Instantiates the prefab "specials/<number>" at the slot's waypoint and
                    // parents it to boxPlayer1, so the slot holds a new instance rather than the
                    // clicked one.
                    GameObject newSpecial = (GameObject)Instantiate(Resources.Load("specials/"+special.number), waypointSpecial1.position, waypointSpecial1.rotation);
                    newSpecial.transform.parent = boxPlayer1.transform;
                    special1 = newSpecial.GetComponent<Special>();
                    special1.SetSelected();
                } else if (StaticData.special2 == 0) {
                    StaticData.special2 = special.number;
                    GameObject newSpecial = (GameObject)Instantiate(Resources.Load("specials/"+special.number), waypointSpecial2.position, waypointSpecial2.rotation);
                    newSpecial.transform.parent = boxPlayer1.transform;
                    special2 = newSpecial.GetComponent<Special>();
                    special2.SetSelected();
                } else if (StaticData.special3 == 0) {
                    StaticData.special3 = special.number;
                    GameObject newSpecial = (GameObject)Instantiate(Resources.Load("specials/"+special.number), waypointSpecial3.position, waypointSpecial3.rotation);
                    newSpecial.transform.parent = boxPlayer1.transform;
                    special3 = newSpecial.GetComponent<Special>();
                    special3.SetSelected();
                }
            }
        }
    }

    /// <summary>
    /// Decreases the quantity on every tagged Special whose number matches, then frees the slot
    /// holding this exact instance; the slot match compares references, so passing an object that
    /// sits in no slot only changes the quantities.
    /// </summary>
    public void RemoveSpecial(Special special) {
        if (cancelButton.gameObject.activeSelf) {
            Cancel();
            foreach (GameObject specialCount in GameObject.FindGameObjectsWithTag("Special")) {
                if (specialCount.GetComponent<Special>().number == special.number) {
                    specialCount.GetComponent<Special>().quantity--;
                    specialCount.GetComponent<Special>().UpdateQuantity();
                }
            }
            if (special1 == special) {
                DestroyObject(special1.gameObject);
                special1 = null;
                StaticData.special1 = 0;
            } else if (special2 == special) {
                DestroyObject(special2.gameObject);
                special2 = null;
                StaticData.special2 = 0;
            } else if (special3 == special) {
                DestroyObject(special3.gameObject);
                special3 = null;
                StaticData.special3 = 0;
            }
        }
    }
}
