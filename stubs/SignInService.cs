// Stands in for the social sign-in SDK (Facebook login) that FacebookManager calls: it signs in
// a local profile, this machine's user, at once and keeps the logged-in state.
using System;

public class SignInService {

	public bool IsLoggedIn { get; private set; }

	public void LogIn(Action<string, string> onLoggedIn) {
		IsLoggedIn = true;
		onLoggedIn(Environment.UserName + "@" + Environment.MachineName, Environment.UserName);
	}

	public void LogOut() {
		IsLoggedIn = false;
	}
}
