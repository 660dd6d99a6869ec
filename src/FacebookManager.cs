/*
 * Singleton front for a SignInService: LogIn hands OnLoggedIn over as the callback, which writes
 * the returned user id and name into PlayerAccount's facebookData and saves the account at once.
 */
using UnityEngine;

public class FacebookManager : MonoBehaviorSingleton<FacebookManager> {

	private SignInService signIn = new SignInService();

	public bool IsLoggedIn {
		get { return signIn.IsLoggedIn; }
	}

	public void LogIn() {
		signIn.LogIn(OnLoggedIn);
	}

	public void LogOut() {
		signIn.LogOut();
	}

	private void OnLoggedIn(string userId, string userName) {
		PlayerAccount account = MonoBehaviorSingleton<PlayerAccount>.Instance;
		account.facebookData.UserId = userId;
		account.facebookData.Name = userName;
		account.Save();
	}
}
