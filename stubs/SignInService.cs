// Stands in for the social sign-in SDK (Facebook login) that FacebookManager calls: it signs in
// a local profile, this machine's user, at once. As the real service keeps its session across
// restarts, it keeps the signed-in profile in a file beside the save (PlayerPrefs' file); LogOut
// ends it.
using System;
using System.IO;
using UnityEngine;

public class SignInService {

	static string SessionFile {
		get { return PlayerPrefs.FilePath + ".signin"; }
	}

	public bool IsLoggedIn { get; private set; } = File.Exists(SessionFile);

	public void LogIn(Action<string, string> onLoggedIn) {
		string userId = Environment.UserName + "@" + Environment.MachineName;
		File.WriteAllText(SessionFile, userId + "\n" + Environment.UserName);
		IsLoggedIn = true;
		onLoggedIn(userId, Environment.UserName);
	}

	public void LogOut() {
		File.Delete(SessionFile);
		IsLoggedIn = false;
	}
}
