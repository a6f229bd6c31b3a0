/*
 * Contract for user data whose only requirement is an Init method.
 */
using UnityEngine;

public interface IUserData {
#region PlayerData functions
	void Init();
#endregion
}
