/*
 * Adds the flow tutorial's manager and panel, then gives each Gui screen a tutorial context with
 * its screen event. Context expects every named screen to exist already, so this builder runs
 * after the screens are built. The mission-details and results contexts are linked to buttons
 * taken from those screens' own components.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public partial class Scene {

	// The flow tutorial: its manager, the panel with the step's message, and on each screen a
	// context with the event it sends when it opens (Shop and CharacterDetails send their own).
	partial void BuildTutorial() {
		AddManager<FlowTutorialManager>();
		TutorialFlowScreen panel = AddChild(Popups, "TutorialFlowScreen", typeof(TutorialFlowScreen)).GetComponent<TutorialFlowScreen>();
		panel.mainPanel = AddChild(panel.gameObject, "mainPanel");
		// The main panel starts hidden.
		panel.mainPanel.SetActive(false);
		panel.layout = Layouts(panel.mainPanel, "layout", "Up", "Down");
		panel.message = AddChild(panel.mainPanel, "message", typeof(GUI3DText)).GetComponent<GUI3DText>();

		Context<TutorialContext>("MainMenu", FlowScreenEvns.MainMenu);
		Context<TutorialContext>("LocationSelector", FlowScreenEvns.LocationSelectScreen);
		Context<MissionSelectScreenTutorialContext>("MissionSelector", FlowScreenEvns.MissionSelectScreen);
		MissionDetailsTutorialContext details = Context<MissionDetailsTutorialContext>("MissionDetails", FlowScreenEvns.MissionDetailsScreen);
		MissionDetailsScreen detailsScreen = details.GetComponent<MissionDetailsScreen>();
		details.playBtn = detailsScreen.PlayButton;
		// A boost of type BoostXP goes to boostXp; every other type goes to boostCoin. If there
		// are several, the last one wins.
		foreach(AddBoostBtn boost in detailsScreen.addBoostBtns) {
			if(boost.boostType == ShopItemType.BoostXP) {
				details.boostXp = boost.button;
			} else {
				details.boostCoin = boost.button;
			}
		}
		Context<TutorialContext>("Shop", FlowScreenEvns.None);
		Context<AlbumScreenTutorialContext>("Album", FlowScreenEvns.AlbumScreen);
		Context<CharacterDetailsTutorialContext>("CharacterDetails", FlowScreenEvns.None);
		Context<ResultsScreenTutorialContext>("Results", FlowScreenEvns.ResultsScreen).menuBtn = Engine.Find("Gui/Results").GetComponent<ResultsScreen>().MainMenuBtn;
		Context<TutorialContext>("Survival", FlowScreenEvns.SurvivalScreen);
	}

	/// <summary>
	/// The screen must already exist under Gui. An existing context of type T is reused, so the one
	/// BuildCharacters set up keeps its buttons.
	/// </summary>
	T Context<T>(string screen, FlowScreenEvns screenEvent) where T : TutorialContext {
		GameObject go = Engine.Find("Gui/" + screen);
		T context = go.GetComponent<T>() ?? go.AddComponent<T>();
		context.screenEvent = screenEvent;
		return context;
	}
}
