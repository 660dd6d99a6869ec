/*
 * Drives the 3D GUI in a fresh test scene: screen transitions with their back stack, parameters
 * handed to a screen's init, the state-change event, popups opened by name with their close
 * callbacks, and localized texts with tag filling and language switching. Each test starts with
 * TestScene.New, so no screen, popup or language state carries over from another test. Program.Run
 * issues the same commands a player would (transition, click, close, frames), and the asserts then
 * read the active state of objects found by their path under Gui or Popups.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GuiTests {

	// A screen script that keeps what OnGui3DInit was handed.
	class ProbeScreen : GUI3DScreenWithParameters<ScreenParameters> {
		/// <summary>
		/// Keeps its default value until a transition shows the Shop, so the asserts on it pass
		/// only if the parameters really reached OnGui3DInit.
		/// </summary>
		public ScreenParameters received;

		protected override void OnGui3DInit(ScreenParameters parameters) {
			received = parameters;
		}
	}

	static bool Active(string path) {
		return Engine.Find(path).activeSelf;
	}

	/// <summary>
	/// Makes a new GUI3DText named probe under the main menu and loads entry textId from table xml,
	/// so each call gives a separate text whose tags can be set on their own.
	/// </summary>
	static GUI3DText Text(string xml, string textId) {
		GUI3DText text = Scene.AddChild(Engine.Find("Gui/MainMenu"), "probe", typeof(GUI3DText)).GetComponent<GUI3DText>();
		text.SetText(xml, textId);
		return text;
	}

	[Fact]
	public void TransitionShowsItsScreenHandsTheParametersAndRaisesTheState() {
		TestScene.New();
		Assert.True(Active("Gui/MainMenu"));
		// Added to the Shop object before the transition, the probe is the screen component that
		// receives the parameters and that GetActiveGUI("Shop") later returns.
		ProbeScreen probe = Engine.Find("Gui/Shop").AddComponent<ProbeScreen>();
		List<string> states = new List<string>();
		GUI3DManager.Instance.TransitionManager.OnChangeState += states.Add;

		GameObject details = new GameObject("details");
		// Created inactive, the details object gets no Awake from Unity; only OnPurchaseBoost
		// runs, and it must open the Shop in MissionDetails mode with the boost id.
		details.SetActive(false);
		details.AddComponent<MissionDetailsScreen>().OnPurchaseBoost("BoostXP");

		Assert.True(Active("Gui/Shop"));
		Assert.True(Active("Gui/TopBar"));
		Assert.False(Active("Gui/MainMenu"));
		Assert.Equal(ScreenMode.MissionDetails, probe.received.mode);
		Assert.Equal("BoostXP", probe.received.id);
		// One state change is raised per transition: Shop now, then MainMenu after going back.
		Assert.Equal(new[] { "Shop" }, states);
		Assert.Same(probe, GUI3DManager.Instance.GetActiveGUI("Shop"));
		// A screen that was never shown has no active GUI.
		Assert.Null(GUI3DManager.Instance.GetActiveGUI("Album"));

		Program.Run("transition back");
		Assert.True(Active("Gui/MainMenu"));
		Assert.False(Active("Gui/Shop"));
		Assert.Equal(new[] { "Shop", "MainMenu" }, states);
	}

	[Fact]
	public void BackAfterTwoTransitionsReturnsStepByStep() {
		TestScene.New();
		Program.Run("transition ToShop");
		Program.Run("transition ToAlbum");
		// Back pops one screen at a time: after MainMenu, Shop, Album, the first back lands on
		// Shop and the second on MainMenu.
		Program.Run("transition back");
		Assert.True(Active("Gui/Shop"));
		Assert.False(Active("Gui/Album"));
		Program.Run("transition back");
		Assert.True(Active("Gui/MainMenu"));
		Assert.False(Active("Gui/Shop"));
	}

	[Fact]
	public void ScreenMadeAnewWorksEachTimeItIsShown() {
		TestScene.New();
		PlayerAccount.Instance.CreateMission(0, 0);
		PlayerAccount.Instance.GetLocationProgress(0).Missions[0].PrimaryObjective = true;
		Program.Run("transition ToMissionSelector");
		Program.Run("click Gui/MissionSelector/Items/MissionButton(Clone)/button1");
		Assert.Equal("First steps", Engine.Find("Gui/MissionDetails/missionName").GetComponent<GUI3DText>().text);
		Program.Run("transition back");
		// Going back and opening the list again must leave three rows, not add more; the [1] in
		// the next path picks the second row, which must refresh the details for a different
		// mission.
		Assert.Equal(3, Engine.Find("Gui/MissionSelector/Items").transform.childCount);
		Program.Run("click Gui/MissionSelector/Items/MissionButton(Clone)[1]/button1");
		Assert.True(Active("Gui/MissionDetails"));
		Assert.Equal("Alien hunt", Engine.Find("Gui/MissionDetails/missionName").GetComponent<GUI3DText>().text);
	}

	[Fact]
	public void PopupOpensByNameWithTextAndTitleAndClosesWithItsResult() {
		TestScene.New();
		GUI3DPopup popup = GUI3DPopupManager.Instance.ShowPopup("ErrorPopup", "No internet connection.", "Error");
		Assert.Same(popup, GUI3DPopupManager.Instance.CurrentPopup);
		Assert.True(Active("Popups/ErrorPopup"));
		Assert.Equal("No internet connection.", popup.text.text);
		Assert.Equal("Error", popup.title.text);

		List<PopupResult> results = new List<PopupResult>();
		// A second popup stacks over the first; closing it with No reports Cancel to its callback
		// and makes the ErrorPopup current again.
		GUI3DPopupManager.Instance.ShowPopup("PurchaseLife", (p, r) => results.Add(r));
		Assert.Equal("PurchaseLife", GUI3DPopupManager.Instance.CurrentPopup.name);
		Program.Run("close No");
		Assert.Equal(new[] { PopupResult.Cancel }, results);
		Assert.Same(popup, GUI3DPopupManager.Instance.CurrentPopup);
		// Closing the last popup hides it and leaves CurrentPopup null.
		popup.Close(PopupResult.Ok);
		Assert.False(Active("Popups/ErrorPopup"));
		Assert.Null(GUI3DPopupManager.Instance.CurrentPopup);
	}

	// The popup's own buttons answer: the accept button Yes (Ok), the close button Cancel.
	[Theory]
	[InlineData("Yes", PopupResult.Yes)]
	[InlineData("No", PopupResult.Cancel)]
	public void PopupCallbackGetsEachResult(string typed, PopupResult result) {
		TestScene.New();
		List<PopupResult> results = new List<PopupResult>();
		// The callback given to ShowPopup and a handler added to PopupCloseEvent both get the
		// result, so each case records it twice.
		GUI3DPopup popup = GUI3DPopupManager.Instance.ShowPopup("NotEnoughGems", null, null, null, (p, r) => results.Add(r));
		popup.PopupCloseEvent += (p, r) => results.Add(r);
		Program.Run("close " + typed);
		Assert.Equal(new[] { result, result }, results);
		Assert.False(Active("Popups/NotEnoughGems"));
	}

	[Fact]
	public void TheAcceptButtonRunsTheOkAndTheYesCallers() {
		TestScene.New();
		// Starting from Cancel, the accept button must set one value that compares equal to both
		// Ok and Yes, so both asserts hold only while those two members share one value.
		PopupResult result = PopupResult.Cancel;
		GUI3DPopupManager.Instance.ShowPopup("PurchaseLife", (p, r) => result = r);
		Program.Run("click Popups/PurchaseLife/OkButton");
		Assert.True(result == PopupResult.Ok);
		Assert.True(result == PopupResult.Yes);
	}

	[Fact]
	public void TextsAreLocalizedWithTheirTags() {
		TestScene.New();
		GUI3DText text = Text("Objectives", "Distance");
		// SetTags fills the text's placeholders in order: 200 gives "Run 200 meters", and the
		// array {2, 5} fills both numbers of the requirement text.
		text.SetTags(200);
		Assert.Equal("Run 200 meters", text.text);
		text = Text("MissionDetails", "MinReqNotReachedTxt");
		text.SetTags(new object[] { 2, 5 });
		Assert.Equal("You need a rank above 2 or level 5.", text.text);
		Assert.Equal("Bicycle Kick", new GUI3DLocalizationTextProxy("CharacterNames", "BicycleKick").ToString());
	}

	[Fact]
	public void AMissingTextShowsItsDefault() {
		TestScene.New();
		// A missing key returns the default given to GetText; the proxy and a GUI3DText, given
		// none, fall back to Table.Key.
		Assert.Equal("!BAD_TEXT", GUI3DLocalization.Instance.GetText("Missions", "NoSuchMission", "!BAD_TEXT"));
		Assert.Equal("Shop.NoSuchText", new GUI3DLocalizationTextProxy("Shop", "NoSuchText").ToString());
		Assert.Equal("Shop.NoSuchText", Text("Shop", "NoSuchText").text);
	}

	[Fact]
	public void SwitchingTheLanguageRefreshesEveryListeningText() {
		TestScene.New();
		GUI3DText text = Text("Objectives", "Time");
		text.SetTags(60);
		GUI3DLocalizationTextProxy proxy = new GUI3DLocalizationTextProxy("Languages", "Spanish");
		Assert.Equal("Spanish", proxy.ToString());

		GUI3DPopupManager.Instance.ShowPopup("Settings");
		Program.Run("frames 1");
		// Texts made before the switch, a tagged GUI3DText and a proxy, must change language
		// without being set again, and the tag 60 must be kept.
		Program.Run("click Popups/Settings/Language/dropButton1");
		Program.Run("click Popups/Settings/Language/menuItems/Spanish");

		Assert.Equal("Sobrevive 60 segundos", text.text);
		Assert.Equal("Español", proxy.ToString());
	}
}
