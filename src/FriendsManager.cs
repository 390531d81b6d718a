/*
 * Keeps the local player's friends, sent invitations and received requests as parallel lists of
 * names and ids, filled from the friendship web endpoint. Start registers the instance in
 * StaticData and begins a Photon friend-status poll. UpdateFriends, AddUser and RemUser each post
 * to the same URL with friendship_type 1, 2 or 3. After a list reply, the lists are replaced and
 * the lobby redraws its friend tabs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FriendsManager : MonoBehaviour
{
	/// <summary>
	/// Index i of each name list matches index i of its id list. The getters return these live
	/// lists themselves.
	/// </summary>
	public List<string> friendsUsers = new List<string>();
	public List<int> friendsIds = new List<int>();

	public List<string> invitedUsers = new List<string>();
	public List<int> invitedIds = new List<int>();

	public List<string> requestsUsers = new List<string>();
	public List<int> requestsIds = new List<int>();

	void Start()
	{
		StaticData.friendsManager = this;
		StartCoroutine(FindFriends ());
	}

	public void UpdateFriends()
	{
		StartCoroutine(UpdateFriendsDelay());
	}

	public List<string> getFriendsUsers()
	{
		return friendsUsers;
	}

	public List<int> getFriendsIds()
	{
		return friendsIds;
	}

	public List<string> getInvitedUsers()
	{
		return invitedUsers;
	}

	public List<int> getInvitedIds()
	{
		return invitedIds;
	}

	public List<string> getRequestsUsers()
	{
		return requestsUsers;
	}

	public List<int> getRequestsIds()
	{
		return requestsIds;
	}

	/// <summary>
	/// Every 5 seconds, while connected and outside a room, asks Photon for the online status of
	/// every friend name; the coroutine restarts itself to repeat.
	/// </summary>
	IEnumerator FindFriends()
	{
		if (PhotonNetwork.connected && PhotonNetwork.room == null && friendsUsers.Count > 0)
			PhotonNetwork.FindFriends(friendsUsers.ToArray());

		yield return new WaitForSeconds(5);
		StartCoroutine(FindFriends());
	}

	IEnumerator UpdateFriendsDelay()
	{
		WWWForm form = new WWWForm();
		form.AddField("username", StaticData.user.getUser());
		form.AddField("id_user", StaticData.user.getId());
		form.AddField("friendship_type", 1);
		form.AddField("hash", StaticData.hash);

		WWW www = new WWW(StaticData.url + StaticData.urlFriendship, form);
		yield return www;

		// A failed request is resent once per second until one returns without an error, so the
		// coroutine does not end while the server is unreachable.
		while(www.error != null)
		{
			yield return new WaitForSeconds(1);
			www = new WWW(StaticData.url + StaticData.urlFriendship, form);
			yield return www;
		}

		if(www.error == null || www.error == string.Empty)
		{
			// The reply is read with this shape: the first element holds three arrays (friends,
			// invited, requests). In each entry, element 0 is a user whose element 0 is the
			// numeric id and element 1 the name. The id arrives as a float and is rounded, so 42.0
			// becomes 42.
			JSONObject obj = new JSONObject(www.text);

			JSONObject users = obj.list[0];
			JSONObject users_friends = users.list[0];
			JSONObject users_invited = users.list[1];
			JSONObject users_requests = users.list[2];
			
			friendsUsers = new List<string>();
			invitedUsers = new List<string>();
			requestsUsers = new List<string>();

			friendsIds = new List<int>();
			invitedIds = new List<int>();
			requestsIds = new List<int>();

			foreach (JSONObject j in users_friends.list)
			{
				JSONObject user = j.list[0];
				friendsUsers.Add(user.list[1].str);
				friendsIds.Add( Mathf.RoundToInt(user.list[0].n) );
			}

			foreach (JSONObject j in users_invited.list)
			{
				JSONObject user = j.list[0];
				invitedUsers.Add(user.list[1].str);
				invitedIds.Add( Mathf.RoundToInt(user.list[0].n) );
			}

			foreach (JSONObject j in users_requests.list)
			{
				JSONObject user = j.list[0];
				requestsUsers.Add(user.list[1].str);
				requestsIds.Add( Mathf.RoundToInt(user.list[0].n) );
			}

			StaticData.lobbyManager.ReadjustFriendsTabs(true);
		}
	}

	public void AddUser(string username)
	{
		StartCoroutine(Friendship(StaticData.user, username, 2));
	}

	public void RemUser(string username)
	{
		StartCoroutine(Friendship(StaticData.user, username, 3));
	}

	IEnumerator Friendship(User user, string username, int type)
	{
		WWWForm form = new WWWForm();
		form.AddField("username", username);
		form.AddField("id_user", user.getId());
		form.AddField("friendship_type", type);
		form.AddField("hash", StaticData.hash);
		
		WWW www = new WWW(StaticData.url + StaticData.urlFriendship, form);
		yield return www;
		
		while(www.error != null)
		{
			yield return new WaitForSeconds(1);
			www = new WWW(StaticData.url + StaticData.urlFriendship, form);
			yield return www;
		}
		
		if(www.error == null || www.error == string.Empty)
		{
			// Only adds report back: a body of exactly "1" means the user was found.
			if (type == 2)
			{
				if (www.text == "1")
					StaticData.lobbyManager.UserAddFound();
				else
					StaticData.lobbyManager.UserAddNotFound();
			}
		}
	}
}
