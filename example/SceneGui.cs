using System;
using UnityEngine;

public partial class Scene {

	// The GUI3D framework: the screen manager on Gui with a generic GUI3D on each screen, the popup
	// manager on Popups with a generic GUI3DPopup on each popup, and the two localization managers.
	// The other parts add their scripts and children to these objects by name.
	partial void BuildGui() {
		Gui.AddComponent<GUI3DManager>();
		Popups.AddComponent<GUI3DPopupManager>();
		AddManager<GUI3DLocalization>();
		AddManager<GameLocalization>();
		foreach(string name in new[] { "MainMenu", "LocationSelector", "MissionSelector", "MissionDetails", "Shop", "Album", "CharacterDetails", "Survival", "Game", "Revive", "Results", "Boss", "TopBar" }) {
			AddScreen(name, typeof(GUI3D));
		}
		foreach(string name in new[] { "ErrorPopup", "Processing", "PurchasePopup", "NotEnoughGems", "NotEnoughCoins", "PurchaseLife", "BoostFinished", "TutoraMessageMissionDetails", "CharacterDetailPopup", "PurchaseRevive", "Cheats", "Settings", "RatePopUp" }) {
			AddPopup(name, typeof(GUI3DPopup));
		}
	}
}
