using System;
using UnityEngine;
using UnityEngine.UI;

public partial class Scene {

	// The missions: their manager, the location list and the mission list with their row prefabs,
	// the mission details with the play and boost buttons (the card prefab is the characters' one),
	// and the requirement popup. The lists' tutorial contexts come with the tutorial.
	partial void BuildMissions() {
		AddManager<MissionManager>();

		// The location list with its row prefab: a button and the lock shown on a location not held.
		GameObject locations = Engine.Find("Gui/LocationSelector");
		LocationSelectScreen locationList = locations.AddComponent<LocationSelectScreen>();
		locationList.items = AddChild(locations, "Items").transform;
		locationList.locationButton = Prefab("LocationButton", typeof(LocationSelectBtn));
		LocationSelectBtn location = locationList.locationButton.GetComponent<LocationSelectBtn>();
		location.button = AddChild(location.gameObject, "button", typeof(Button)).GetComponent<Button>();
		location.Locked = AddChild(location.gameObject, "Locked");

		GameObject selector = Engine.Find("Gui/MissionSelector");
		MissionSelectScreen list = selector.AddComponent<MissionSelectScreen>();
		list.items = AddChild(selector, "Items").transform;
		list.missionButton = MissionButton();
		list.uiScrollToSelection = AddChild(selector, "uiScrollToSelection", typeof(UIScrollToSelection)).GetComponent<UIScrollToSelection>();
		list.uiScrollToSelection.content = list.items;

		GameObject details = Engine.Find("Gui/MissionDetails");
		MissionDetailsScreen screen = details.AddComponent<MissionDetailsScreen>();
		screen.PlayButton = AddChild(details, "PlayButton", typeof(Button)).GetComponent<Button>();
		AddChild(details, "PlayMissionBtn", typeof(Button), typeof(PlayMissionBtn));
		screen.addBoostBtns = new[] { BoostButton(details, ShopItemType.BoostXP), BoostButton(details, ShopItemType.BoostCoin) };
		screen.cardPrefab = Engine.Find("Prefabs/Card");
		// The reward icons and their done overlays show only when SetRewards turns them on.
		RewardsPanel rewards = AddChild(details, "ObjectiveReward", typeof(RewardsPanel)).GetComponent<RewardsPanel>();
		rewards.life = AddChild(rewards.gameObject, "life");
		rewards.money = AddChild(rewards.gameObject, "money");
		rewards.lifeAlpha = AddChild(rewards.gameObject, "lifeAlpha");
		rewards.moneyAlpha = AddChild(rewards.gameObject, "moneyAlpha");
		foreach(GameObject icon in new[] { rewards.life, rewards.money, rewards.lifeAlpha, rewards.moneyAlpha }) {
			icon.SetActive(false);
		}
		screen.ObjectiveReward = rewards;

		// The requirement popup: its next button puts the training message in the popup's text.
		GameObject tutora = Engine.Find("Popups/TutoraMessageMissionDetails");
		GUI3DPopup popup = tutora.GetComponent<GUI3DPopup>();
		if(!popup.text) {
			popup.text = AddChild(tutora, "text", typeof(GUI3DText)).GetComponent<GUI3DText>();
		}
		TutoraMissionDetails next = tutora.AddComponent<TutoraMissionDetails>();
		next.text = popup.text;
		next.nextMessageBtn = AddChild(tutora, "nextMessageBtn", typeof(Button)).GetComponent<Button>();
	}

	// One row of the mission list: its layouts, lock, buttons and the side-quest icon (hidden until
	// it fades in).
	GameObject MissionButton() {
		GameObject row = Prefab("MissionButton", typeof(MissionSelectBtn));
		MissionSelectBtn btn = row.GetComponent<MissionSelectBtn>();
		btn.layout = AddChild(row, "layout", typeof(GUI3DLayout)).GetComponent<GUI3DLayout>();
		foreach(string name in new[] { "MainQuest", "BossMission", "SideQuest", "BossMissionDone", "AllQuestsCompleted" }) {
			AddChild(btn.layout.gameObject, name);
		}
		btn.Locked = AddChild(row, "Locked", typeof(GUI3DGenericTransition));
		btn.button1 = AddChild(row, "button1", typeof(Button)).GetComponent<Button>();
		btn.button2 = AddChild(row, "button2", typeof(Button), typeof(Image)).GetComponent<Button>();
		btn.button2.image = btn.button2.GetComponent<Image>();
		btn.sideQuestIcon = AddChild(row, "sideQuestIcon", typeof(SideQuestIcon)).GetComponent<SideQuestIcon>();
		btn.sideQuestIcon.gameObject.SetActive(false);
		return row;
	}

	static AddBoostBtn BoostButton(GameObject parent, ShopItemType type) {
		GameObject go = AddChild(parent, type.ToString(), typeof(Button), typeof(AddBoostBtn));
		AddBoostBtn boost = go.GetComponent<AddBoostBtn>();
		boost.boostType = type;
		boost.button = go.GetComponent<Button>();
		return boost;
	}
}
