/*
 * Checks friends, the team and specials store, and coin purchases against the account server the
 * game talks to. Tests create accounts and set coins or special counts directly on the server, log
 * in through the UI, then check results both on screen and by posting to the server's endpoints
 * themselves.
 */
using System;
using System.Collections.Generic;
using Xunit;

public class StoreTests
{
	[Fact]
	public void FriendsAreAddedAcceptedColouredAndRemoved()
	{
		using (TestGame game = new TestGame())
		{
			game.Account("ana", "secret");
			game.Account("bob", "pw1");
			game.Account("carl", "pw2");
			game.LogIn("ana", "secret");
			game.Run("press LobbyManager AddTab", "type usernameInput nobody");
			game.Saw("text messageAdd: User not found", game.Run("press LobbyManager Add", "wait 1"));
			game.Run("type usernameInput bob");
			game.Saw("text messageAdd: Request sent", game.Run("press LobbyManager Add", "wait 1"));
			// Accounts get ids in the order they are made, so ana is 1 and carl is 3. Asking with
			// friendship_type 1 for user 2, bob, lists ana's pending request.
			Assert.Contains("\"requests\":[{\"user\":{\"id\":1,\"user\":\"ana\"}}]", game.Post("friendship.php", "id_user", "2", "friendship_type", "1"));
			// carl sends ana a request by username with friendship_type 2.
			game.Post("friendship.php", "id_user", "3", "username", "ana", "friendship_type", "2");
			game.Run("press LobbyManager FriendsTab");
			List<string> seen = game.Run("wait 15");
			// Both names show in grey, carl first, and the button offers to accept him.
			game.Saw("text friendsText: ^c000F^cCCCFcarl\n^cCCCFbob\n", seen);
			game.Saw("text buttonText: ^c000FAccept Friend", seen);
			// Accepting makes ana show up in carl's friend list on the server.
			game.Run("click FriendButton(Clone)", "wait 2");
			Assert.Contains("\"friends\":[{\"user\":{\"id\":1,\"user\":\"ana\"}}]", game.Post("friendship.php", "id_user", "3", "friendship_type", "1"));
			// carl being online turns his name 0F0 and an open room turns it FF0; each change
			// needs a 6-second refresh.
			game.Run("peer carl online");
			game.Saw("text friendsText: ^c000F^c0F0Fcarl\n^cCCCFbob\n", game.Run("wait 6"));
			game.Run("peer carl open");
			game.Saw("text friendsText: ^c000F^cFF0Fcarl\n^cCCCFbob\n", game.Run("wait 6"));
			// After the third button, ana keeps carl but has no pending invites; the second button
			// then removes carl as well.
			game.Run("click FriendButton(Clone)#3", "wait 2");
			Assert.Contains("\"friends\":[{\"user\":{\"id\":3,\"user\":\"carl\"}}],\"invited\":[]", game.Post("friendship.php", "id_user", "1", "friendship_type", "1"));
			game.Run("click FriendButton(Clone)#2", "wait 2");
			Assert.Contains("\"friends\":[]", game.Post("friendship.php", "id_user", "1", "friendship_type", "1"));
		}
	}

	[Fact]
	public void SinglePlayerStoreSellsNothingAndALockedTeamOnlyOpensIt()
	{
		using (TestGame game = new TestGame())
		{
			// In single player, tapping a locked team opens the store box with a notice and no buy
			// button, and does not pick the team.
			game.Run("press StartManager QuickMatch", "press StartManager Easy", "wait 0.5");
			List<string> seen = game.Run("press RoomManager Germany");
			game.Saw("show storeBox", seen);
			game.Saw("text notAvailableText: Not available in single player", seen);
			game.Saw("text itemName: Germany", seen);
			Assert.DoesNotContain(seen, line => line.StartsWith("text team1Name"));
			Assert.False(game.Find("buyButton") != null);
		}
	}

	[Fact]
	public void BuyingATeamTakesCoinsAndUnlocksIt()
	{
		using (TestGame game = new TestGame())
		{
			game.Account("ana", "secret");
			// With 100 coins on the server, buying Germany at 75 leaves 25.
			game.Server.Find("ana").coins = 100;
			game.LogIn("ana", "secret");
			game.Run("press StartManager Training", "press StartManager Easy", "wait 0.5");
			Assert.False(game.Component("lockBrazil", "StoreLock").isLocked);
			Assert.Equal(25, game.Component("lockAlgeria", "StoreLock").price);
			Assert.Equal(50, game.Component("lockJapan", "StoreLock").price);
			List<string> seen = game.Run("press RoomManager Germany");
			game.Saw("text itemPrice: 75", seen);
			Assert.True(game.Find("buyButton") != null);
			seen = game.Run("press StoreManager Buy", "wait 2");
			Assert.Equal(25, (int)game.Server.Find("ana").coins);
			Assert.Contains("Germany", (IEnumerable<string>)game.Server.Find("ana").teams);
			Assert.False(game.Component("lockGermany", "StoreLock").isLocked);
			game.Saw("text quantity: 25", seen);
			game.Saw("hide storeBox", seen);
			game.Saw("text team1Name: Germany", game.Run("press RoomManager Germany"));
			// Pressing Spain's lock afterwards shows no buy button either.
			seen = game.Run("press lockSpain Click");
			Assert.False(game.Find("buyButton") != null);
		}
	}

	[Fact]
	public void SpecialWithNoneLeftIsLocked()
	{
		using (TestGame game = new TestGame())
		{
			game.Account("ana", "secret");
			// A count of 0 locks special 7, so VerifyLock is false; a count of 2 unlocks 9 and is
			// also its quantity.
			game.Server.Find("ana").specials["7"] = 0;
			game.Server.Find("ana").specials["9"] = 2;
			game.LogIn("ana", "secret");
			dynamic store = game.Static("StaticData", "storeManager");
			object special = Enum.Parse(game.Type("StoreLock+LockType"), "Special");
			Assert.False(store.VerifyLock((dynamic)special, "7"));
			Assert.True(store.VerifyLock((dynamic)special, "9"));
			Assert.Equal(2, store.getQuantity("9"));
		}
	}

	[Fact]
	public void CoinPacksStayUnpaidUntilTheStoreCompletesOne()
	{
		using (TestGame game = new TestGame())
		{
			game.Account("ana", "secret");
			game.LogIn("ana", "secret");
			game.Saw("show shop", game.Run("press ShopManager OpenStore"));
			// Buy1 leaves coins1 unpaid and the coins unchanged until the billing library
			// completes item 1; then 100 coins arrive and the shop closes.
			List<string> seen = game.Run("press ShopManager Buy1", "wait 1");
			game.Saw("billing coins1 unpaid", seen);
			Assert.Equal(0, (int)game.Server.Find("ana").coins);
			dynamic items = game.Static("Unibiller", "AllPurchasableItems");
			game.Call("Unibiller", "CompletePurchase", items[1]);
			seen = game.Run("wait 1");
			Assert.Equal(100, (int)game.Server.Find("ana").coins);
			game.Saw("text CoinModifier(Clone): +100");
			game.Saw("hide shop");
		}
	}
}
