/*
 * Declares friend and user-search requests. Each method returns void and takes a DradevoRequest
 * callback object with its user key or nickname.
 */
using UnityEngine;

public interface IUserHelper {
	void RequestFriends(DradevoRequest callbackObject);
	void AddFriend(int userKey, DradevoRequest callbackObject);
	void UpdateFriendStatus(int userKey, DradevoUser.FriendStatus status, DradevoRequest callbackObject);
	void RequestSearchUsers(string nickname, DradevoRequest callbackObject);
}
