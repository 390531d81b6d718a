/*
 * Sets up a friend-list or challenge button with a localized label and a color chosen by its
 * action type. On click it performs that action through the shared friends or lobby manager, asks
 * the friends manager to refresh, and destroys the button.
 */
using UnityEngine;

public class FriendButton : MonoBehaviour
{
	public enum ButtonType
	{
		AcceptFriend,
		RejectFriend,
		RemoveFriend,
		AcceptFight,
		RejectFight,
		Challenge,
		CancelChallenge,
		RemoveInvitation
	}
	ButtonType buttonType;

	public tk2dTextMesh buttonText;
	public tk2dSlicedSprite sprite;

	string username = string.Empty;

	/// <summary>
	/// The id parameter is not stored; only the user name and type are kept for the click. The
	/// label starts with the black color prefix from StaticData and the localized text is appended.
	/// Green marks accepting, red marks rejecting or removing, and yellow marks challenge actions.
	/// </summary>
	public void SetButton(int id, string user, ButtonType type)
	{
		buttonType = type;
		username = user;

		buttonText.text = StaticData.colorBlack;

		if (type == ButtonType.AcceptFriend)
		{
			buttonText.text += I2.Loc.ScriptLocalization.Get("Accept Friend");
			ButtonGreen();
		}
		else if (type == ButtonType.RejectFriend)
		{
			buttonText.text += I2.Loc.ScriptLocalization.Get("Reject Friend");
			ButtonRed();
		}
		else if (type == ButtonType.RemoveFriend)
		{
			buttonText.text += I2.Loc.ScriptLocalization.Get("Remove Friend");
			ButtonRed();
		}
		else if (type == ButtonType.AcceptFight)
		{
			buttonText.text += I2.Loc.ScriptLocalization.Get("Accept Fight");
			ButtonGreen();
		}
		else if (type == ButtonType.RejectFight)
		{
			buttonText.text += I2.Loc.ScriptLocalization.Get("Reject Fight");
			ButtonRed();
		}
		else if (type == ButtonType.Challenge)
		{
			buttonText.text += I2.Loc.ScriptLocalization.Get("Challenge");
			ButtonYellow();
		}
		else if (type == ButtonType.CancelChallenge)
		{
			buttonText.text += I2.Loc.ScriptLocalization.Get("Cancel Challenge");
			ButtonYellow();
		}
		else if (type == ButtonType.RemoveInvitation)
		{
			buttonText.text += I2.Loc.ScriptLocalization.Get("Remove");
			ButtonRed();
		}

		buttonText.Commit();
	}

	void ButtonGreen()
	{
		sprite.color = Color.green;
	}

	void ButtonRed()
	{
		sprite.color = Color.red;
	}

	void ButtonYellow()
	{
		sprite.color = Color.yellow;
	}

	/// <summary>
	/// Reject, remove friend and remove invitation all send the same removal request. RejectFight
	/// has no branch here, so it only refreshes the list and removes the button.
	/// </summary>
	void OnMouseDown()
	{
		if (buttonType == ButtonType.AcceptFriend)
		{
			StaticData.friendsManager.AddUser(username);
		}
		else if (buttonType == ButtonType.RemoveFriend || 
		         buttonType == ButtonType.RejectFriend ||
		         buttonType == ButtonType.RemoveInvitation)
		{
			StaticData.friendsManager.RemUser(username);
		}
		else if (buttonType == ButtonType.Challenge)
		{
			StaticData.lobbyManager.Challenge(username);
		}
		else if (buttonType == ButtonType.CancelChallenge)
		{
			StaticData.lobbyManager.Cancel();
		}
		else if (buttonType == ButtonType.AcceptFight)
		{
			StaticData.lobbyManager.AcceptFight(username);
		}

		StaticData.friendsManager.UpdateFriends();

		Destroy(this.gameObject);
	}
}
