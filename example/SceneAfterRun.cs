using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class Scene {

	// After the run: the Revive and Results screens with their parts, the PurchaseRevive and
	// RatePopUp popups, the top bar's coin icon and the managers that work out the run's results.
	partial void BuildAfterRun() {
		AddManager<VideoAdManager>();
		AddManager<ExperienceManager>();
		AddManager<AchievementsManager>();
		AddManager<SocialManager>();
		AddManager<IncentivesManager>();

		GameObject revive = Engine.Find("Gui/Revive");
		revive.AddComponent<ReviveScreen>().layout = Layouts(revive, "layout", "Normal", "Boss");

		GameObject results = Engine.Find("Gui/Results");
		ResultsScreen screen = results.AddComponent<ResultsScreen>();
		screen.screenLayout = Layouts(results, "screenLayout", "Mission", "NextMission", "NextLocation", "GoToMainMenuMission", "IdleMission", "Survival", "GoToMainMenuSurvival", "IdleSurvival", "Tutorial");
		screen.softCashLayout = Layouts(results, "softCashLayout", "Big", "Small");
		screen.MainMenuBtn = AddChild(results, "MainMenuBtn", typeof(Button)).GetComponent<Button>();
		// The next-mission and next-location buttons stand in the layouts of their names.
		screen.NextMissionBtn = AddChild(screen.screenLayout.transform.Find("NextMission").gameObject, "NextMissionBtn", typeof(Button)).GetComponent<Button>();
		screen.NextLocationBtn = AddChild(screen.screenLayout.transform.Find("NextLocation").gameObject, "NextLocationBtn", typeof(Button)).GetComponent<Button>();
		screen.characterLvlText = AddChild(results, "characterLvlText", typeof(GUI3DText), typeof(GUI3DGenericTransition)).GetComponent<GUI3DText>();
		screen.objective = AddChild(results, "objective");
		RewardsPanel rewards = AddChild(screen.objective, "rewards", typeof(RewardsPanel)).GetComponent<RewardsPanel>();
		rewards.life = AddChild(rewards.gameObject, "life");
		rewards.life.SetActive(false);
		rewards.money = AddChild(rewards.gameObject, "money");
		rewards.money.SetActive(false);

		// The XP breakdown: four bars shown one after another, then the sum.
		ResultsAnimationsController animations = results.AddComponent<ResultsAnimationsController>();
		ResultsXpDetails details = results.AddComponent<ResultsXpDetails>();
		animations.resultScreen = screen;
		animations.xpDistance = Bar(results, "xpDistance", out details.xpDistance);
		animations.xpMonssi = Bar(results, "xpMonssi", out details.xpMonssi);
		animations.xpBoost = Bar(results, "xpBoost", out details.xpBoost);
		animations.xpBonus = Bar(results, "xpBonus", out details.xpBonus);
		animations.xpToSum = AddChild(results, "xpToSum", typeof(GUI3DGenericTransition)).GetComponent<GUI3DGenericTransition>();
		animations.xpToSum.gameObject.SetActive(false);
		animations.sumTxt = screen.totalXPToSumText = AddChild(animations.xpToSum.gameObject, "totalXPToSumText", typeof(GUI3DText)).GetComponent<GUI3DText>();

		// The coins fly from the results to the top bar's coin icon.
		CoinsAnimation coins = AddChild(results, "coins", typeof(CoinsAnimation)).GetComponent<CoinsAnimation>();
		coins.genericTransition = AddChild(coins.gameObject, "genericTransition", typeof(GUI3DGenericTransition)).GetComponent<GUI3DGenericTransition>();
		coins.coinsGO = new List<RectTransform>();
		for(int i = 0; i < 16; i++) {
			GameObject coin = AddChild(coins.gameObject, "coin" + i, typeof(RectTransform));
			coin.SetActive(false);
			coins.coinsGO.Add((RectTransform) coin.transform);
		}
		GameObject topBar = Engine.Find("Gui/TopBar");
		TopBarScreenEnabler enabler = topBar.AddComponent<TopBarScreenEnabler>();
		enabler.coinsIcons = AddChild(topBar, "coinsIcons", typeof(RectTransform), typeof(GUI3DGenericTransition));
		enabler.coinsIcons.transform.localPosition = new Vector3(3, 10, 0);

		GameObject purchaseRevive = Engine.Find("Popups/PurchaseRevive");
		UnityEngine.Object.Destroy(purchaseRevive.GetComponent<GUI3DPopup>());
		// Its Yes comes only from a paid or watched revive: it has no accept button of its own.
		PurchaseRevive revivePopup = purchaseRevive.AddComponent<PurchaseRevive>();
		revivePopup.OkButton = AddChild(purchaseRevive, "OkButton", typeof(Button)).GetComponent<Button>();
		revivePopup.OkButton.gameObject.SetActive(false);

		// The rate popup: its OkButton rates, its noThanksButton stops asking.
		GameObject rate = Engine.Find("Popups/RatePopUp");
		RatePopUp ratePopUp = rate.AddComponent<RatePopUp>();
		ratePopUp.noThanksButton = AddChild(rate, "noThanksButton", typeof(Button)).GetComponent<Button>();
		ratePopUp.noThanksButton.onClick.AddListener(ratePopUp.DontAskAgain);
	}

	static GUI3DLayout Layouts(GameObject parent, string name, params string[] layouts) {
		GameObject go = AddChild(parent, name, typeof(GUI3DLayout));
		foreach(string layout in layouts) {
			AddChild(go, layout).SetActive(false);
		}
		return go.GetComponent<GUI3DLayout>();
	}

	// A breakdown row, off until the controller enables it; its amount is the XP detail's text.
	static TransitionBars Bar(GameObject parent, string name, out GUI3DText amount) {
		GameObject go = AddChild(parent, name, typeof(RectTransform), typeof(TransitionBars));
		TransitionBars bar = go.GetComponent<TransitionBars>();
		bar.myImage = AddChild(go, "myImage", typeof(Image)).GetComponent<Image>();
		bar.myDescription = AddChild(go, "myDescription", typeof(GUI3DText)).GetComponent<GUI3DText>();
		bar.myDescription.SetTags(name);
		bar.myAmount = amount = AddChild(go, "myAmount", typeof(GUI3DText)).GetComponent<GUI3DText>();
		bar.enabled = false;
		return bar;
	}
}
