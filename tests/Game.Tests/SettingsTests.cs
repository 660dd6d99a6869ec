/*
 * Drives the Settings popup: redeeming promo codes, the sound and music sliders, the language
 * dropdown, the login button, and the analytics lines written to the console. Redeem points
 * PromoCodes.CodesFile at a temp file holding a JSON map of codes to rewards, or leaves it null so
 * the request fails, then types the code and clicks Redeem. TestScene.Restart is used to check
 * that wallet, volumes and the login name are kept across a restart.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class SettingsTests {

	/// <summary>
	/// Two codes: one granting 20 gems and 500 ballions, one with an empty reward.
	/// </summary>
	const string Codes = "{\"WELCOME\": {\"gems\": 20, \"ballions\": 500}, \"NOTHING\": {}}";

	static void Run(params string[] commands) {
		foreach(string c in commands) {
			Program.Run(c);
		}
	}

	static T At<T>(string path) where T : Component {
		return Engine.Find(path).GetComponent<T>();
	}

	// Opens Settings with the given codes file (null: none, the server fails) and redeems a code.
	static void Redeem(string codes, string code) {
		// Cleared first, so a null codes argument always means no file, whatever an earlier test
		// left in this static field.
		PromoCodes.CodesFile = null;
		if(codes != null) {
			PromoCodes.CodesFile = Path.GetTempFileName();
			File.WriteAllText(PromoCodes.CodesFile, codes);
		}
		Run("transition ToSettings", "type Popups/Settings/PromoCode " + code, "click Popups/Settings/RedeemBtn");
	}

	static string PopupText(string part) {
		return At<GUI3DText>("Popups/ErrorPopup/" + part).text;
	}

	[Fact]
	public void KnownCodeAddsGemsAndCoinsSavesAndCongratulates() {
		TestScene.New();
		Wallet wallet = PlayerAccount.Instance.GetWallet();
		int hard = wallet.HardCash, soft = wallet.SoftCash;
		Redeem(Codes, "WELCOME");
		Assert.Equal("ErrorPopup", GUI3DPopupManager.Instance.CurrentPopup.name);
		Assert.Equal("Congratulations!", PopupText("title"));
		// Gems go to HardCash and ballions to SoftCash, and the processing popup is hidden; the
		// wallet is read after a restart, so the amounts must have been saved.
		Assert.Equal("You got 20 gems and 500 ballions", PopupText("text"));
		Assert.False(Engine.Find("Popups/Processing").activeSelf);
		TestScene.Restart();
		Assert.Equal(hard + 20, PlayerAccount.Instance.GetWallet().HardCash);
		Assert.Equal(soft + 500, PlayerAccount.Instance.GetWallet().SoftCash);
	}

	[Fact]
	public void UnknownCodeShowsTheServersError() {
		TestScene.New();
		int hard = PlayerAccount.Instance.GetWallet().HardCash;
		Redeem(Codes, "NOSUCHCODE");
		Assert.Equal("Error", PopupText("title"));
		// An unknown code shows the server's message and leaves the wallet as it was.
		Assert.Equal("Invalid promo code", PopupText("text"));
		Assert.False(Engine.Find("Popups/Processing").activeSelf);
		Assert.Equal(hard, PlayerAccount.Instance.GetWallet().HardCash);
	}

	[Fact]
	public void ServerFailureShowsServerError() {
		TestScene.New();
		Redeem(null, "WELCOME");
		Assert.Equal("Server error", PopupText("title"));
		Assert.False(Engine.Find("Popups/Processing").activeSelf);
		Assert.Equal(0, PlayerAccount.Instance.GetWallet().HardCash);
	}

	[Fact]
	public void SlidersShowSavedVolumesAndMovingOneSavesItAndSetsTheAudio() {
		TestScene.New();
		// Moving a slider sets the audio volume and saves it; after a restart both the audio and
		// the sliders read the saved values.
		Run("transition ToSettings", "slider Popups/Settings/Audio/soundSlider 0.25", "slider Popups/Settings/Audio/musicSlider 0.5");
		Assert.Equal(0.25f, AudioManager.Instance.SoundVolume);
		Assert.Equal(0.5f, AudioManager.Instance.MusicVolume);
		TestScene.Restart();
		// The audio takes the saved volumes at start, before the settings are opened.
		Assert.Equal(new[] { 0.25f, 0.5f }, new[] { AudioManager.Instance.SoundVolume, AudioManager.Instance.MusicVolume });
		Run("transition ToSettings");
		Assert.Equal(0.25f, At<UnityEngine.UI.Slider>("Popups/Settings/Audio/soundSlider").value);
		Assert.Equal(0.5f, At<UnityEngine.UI.Slider>("Popups/Settings/Audio/musicSlider").value);
	}

	[Fact]
	public void LanguageDropdownListsTheOthersAndPickingOneSwitchesTheTexts() {
		TestScene.New();
		Run("transition ToSettings", "click Popups/Settings/Language/dropButton1");
		Assert.Equal("English", At<GUI3DText>("Popups/Settings/Language/textPlaceholder").text);
		// The dropdown lists only languages other than the current one; picking Spanish closes the
		// list and switches other texts in the popup, such as the login button.
		Assert.False(Engine.Find("Popups/Settings/Language/menuItems/English").activeSelf);
		Assert.True(Engine.Find("Popups/Settings/Language/menuItems/Spanish").activeSelf);
		Run("click Popups/Settings/Language/menuItems/Spanish");
		Assert.Equal(SystemLanguage.Spanish, GameLocalization.Instance.GetCurrentLanguage());
		Assert.False(Engine.Find("Popups/Settings/Language/menuItems").activeSelf);
		Assert.Equal("Español", At<GUI3DText>("Popups/Settings/Language/textPlaceholder").text);
		Assert.Equal("Conectar", At<GUI3DText>("Popups/Settings/Facebook/btnText").text);
	}

	[Fact]
	public void FacebookButtonLogsInAndOutAndItsTextFollows() {
		TestScene.New();
		Run("transition ToSettings");
		GUI3DText text = At<GUI3DText>("Popups/Settings/Facebook/btnText");
		Assert.Equal("Log in", text.text);
		Run("click Popups/Settings/Facebook");
		Assert.True(FacebookManager.Instance.IsLoggedIn);
		Assert.Equal("Log out", text.text);
		// Logging in stores the OS user name as the account name, which stays after logout and
		// after a restart.
		Assert.Equal(Environment.UserName, PlayerAccount.Instance.facebookData.Name);
		Run("click Popups/Settings/Facebook");
		Assert.False(FacebookManager.Instance.IsLoggedIn);
		Assert.Equal("Log in", text.text);
		TestScene.Restart();
		Assert.Equal(Environment.UserName, PlayerAccount.Instance.facebookData.Name);
	}

	[Fact]
	public void ScreensAndEventsReachTheAnalytics() {
		TestScene.New();
		TextWriter stdout = Console.Out;
		StringWriter log = new StringWriter();
		// The console writer is put back in finally, so a failing command cannot leave output
		// redirected for later tests.
		Console.SetOut(log);
		try {
			Run("transition ToMissionSelector", "quit");
		} finally {
			Console.SetOut(stdout);
		}
		Assert.Contains("Google Analytics screen: Missions", log.ToString());
		Assert.Contains("Analytics: QUIT_APPLICATION", log.ToString());
		Assert.Contains("Flurry event: QUIT_APPLICATION", log.ToString());
	}

	[Fact]
	public void ResponseWithoutGemsOrBallionsAddsNothing() {
		TestScene.New();
		Redeem(Codes, "NOTHING");
		// An empty reward still shows a message, with 0 ballions and no gems part, and adds
		// nothing.
		Assert.Equal("You got 0 ballions", PopupText("text"));
		Assert.Equal(0, PlayerAccount.Instance.GetWallet().HardCash);
		Assert.Equal(0, PlayerAccount.Instance.GetWallet().SoftCash);
	}

	[Fact]
	public void CodeInLowerCaseIsRedeemed() {
		TestScene.New();
		// The lower-case code gives the WELCOME reward, so the lookup ignores case.
		Redeem(Codes, "welcome");
		Assert.Equal("You got 20 gems and 500 ballions", PopupText("text"));
	}
}
