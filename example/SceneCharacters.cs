/*
 * Each builder finds an object by path or creates it, then adds components and links their fields
 * by hand. Anything left unset is filled later by FillEmpty. BuildCard must run before BuildAlbum,
 * because the album looks up the card prefab by path. The rank-up popup gets separate gem and coin
 * groups, each with its own button and price text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public partial class Scene {

	// The characters: the album with a slot per character type and the card prefab, the character
	// details with its rank-up popup, and the menu's 3D character with its camera, model and
	// effect factories.
	partial void BuildCharacters() {
		AddManager<CharacterFactory>();
		AddManager<EffectsFactory>();
		Background3DEnabler background = AddManager<Background3DEnabler>();
		background.Cam = AddManager<JalbetiaMenuCamera>();
		// The 3D background is enabled in two states, MainMenu and CharacterDetails, each paired
		// with its camera state.
		background.EnableOnState = new[] { MenuState("MainMenu", JalbetiaMenuCamera.State.MainMenu), MenuState("CharacterDetails", JalbetiaMenuCamera.State.CharacterDetails) };
		// The model is clicked through a button on its parent.
		background.ModelParent = AddChild(background.gameObject, "Model", typeof(Button));
		// The listener is added in code, so a click on the Model object reaches OnJalbetiaClicked.
		background.ModelParent.GetComponent<Button>().onClick.AddListener(background.OnJalbetiaClicked);

		BuildCard();
		BuildAlbum();
		BuildCharacterDetails();
	}

	static Background3DEnabler.EnableStates MenuState(string state, JalbetiaMenuCamera.State camera) {
		Background3DEnabler.EnableStates st = new Background3DEnabler.EnableStates();
		st.State = state;
		st.CameraState = camera;
		return st;
	}

	void BuildCard() {
		// Reuses Prefabs/Card if it already exists; a Card component on it is reused too.
		GameObject go = Engine.Find("Prefabs/Card") ?? Prefab("Card");
		Card card = go.GetComponent<Card>() ?? go.AddComponent<Card>();
		card.button = go.AddComponent<Button>();
		// Both oscillation effects start disabled.
		go.AddComponent<OscillateRotation>().enabled = false;
		go.AddComponent<OscillateScale>().enabled = false;
		card.layout = AddChild(go, "Layout", typeof(GUI3DLayout)).GetComponent<GUI3DLayout>();
		// Adds one empty child under Layout for each layout name. The requirement text goes under
		// MainQuestLocked, so it is found there by name.
		foreach(string layout in new[] { "Normal", "Disabled", "MainQuestLocked", "SideQuest" }) {
			AddChild(card.layout.gameObject, layout);
		}
		card.requirementTxt = AddChild(card.layout.transform.Find("MainQuestLocked").gameObject, "Requirement", typeof(GUI3DText)).GetComponent<GUI3DText>();
	}

	// Slots three to a row; a card's row is the item the scroll brings into view.
	void BuildAlbum() {
		GameObject screen = Engine.Find("Gui/Album") ?? AddScreen("Album", typeof(GUI3D));
		AlbumScreen album = screen.AddComponent<AlbumScreen>();
		album.cardPrefab = Engine.Find("Prefabs/Card");
		album.uiScrollToSelection = AddChild(screen, "Scroll", typeof(UIScrollToSelection)).GetComponent<UIScrollToSelection>();
		album.uiScrollToSelection.content = AddChild(album.uiScrollToSelection.gameObject, "Content").transform;
		// One slot is made per enum value except None, so the array has one element fewer than the
		// enum.
		Array types = Enum.GetValues(typeof(JalbetiaTypes));
		album.emptySlots = new GameObject[types.Length - 1];
		GameObject row = null;
		int i = 0;
		foreach(JalbetiaTypes type in types) {
			if(type == JalbetiaTypes.None) {
				continue;
			}
			// Every third slot starts a new row 200 units below the last. Slots 0 to 2 go in Row0
			// at y 0, and slot 3 opens Row1 at y -200.
			if(i % 3 == 0) {
				row = AddChild(album.uiScrollToSelection.content.gameObject, "Row" + i / 3);
				row.transform.localPosition = Vector3.down * (200 * (i / 3));
			}
			// Each slot lies at Content/RowN/<type>/Slot, and its EmptySlot records the type.
			album.emptySlots[i] = AddChild(AddChild(row, type.ToString()), "Slot", typeof(EmptySlot));
			album.emptySlots[i].GetComponent<EmptySlot>().jalbetiaType = type;
			i++;
		}
	}

	void BuildCharacterDetails() {
		GameObject screen = Engine.Find("Gui/CharacterDetails") ?? AddScreen("CharacterDetails", typeof(GUI3D));
		CharacterDetails details = screen.AddComponent<CharacterDetails>();
		GameObject select = AddChild(screen, "Select", typeof(Button), typeof(SelectPrincipalJalbetia));
		details.selectJalbetia = select.GetComponent<SelectPrincipalJalbetia>();
		details.selectJalbetia.btn = select.GetComponent<Button>();
		details.selectJalbetia.selectedImage = AddChild(select, "Selected", typeof(Image)).GetComponent<Image>();
		// The rank-up button stands in the layout's RankUp child: a rank-4 character (MaxRank) has none.
		details.layout = AddChild(screen, "Layout", typeof(GUI3DLayout)).GetComponent<GUI3DLayout>();
		// The button sits at Layout/RankUp/RankUp, so hiding the outer RankUp child also hides the
		// button.
		details.rankUpBtn = AddChild(AddChild(details.layout.gameObject, "RankUp"), "RankUp", typeof(Button)).GetComponent<Button>();
		details.rankUpBtn.gameObject.AddComponent<OscillateRotation>().enabled = false;
		details.rankUpBtn.gameObject.AddComponent<OscillateScale>().enabled = false;
		details.backBtn = AddChild(screen, "Back", typeof(Button)).GetComponent<Button>();
		// Three stars are made, named Star1 to Star3, all starting inactive.
		details.rangeStars = new GameObject[3];
		for(int i = 0; i < details.rangeStars.Length; i++) {
			details.rangeStars[i] = AddChild(screen, "Star" + (i + 1));
			details.rangeStars[i].SetActive(false);
		}
		AddChild(details.layout.gameObject, "MaxRank");
		// The tutorial's context on this screen locks these two buttons.
		CharacterDetailsTutorialContext context = screen.GetComponent<CharacterDetailsTutorialContext>() ?? screen.AddComponent<CharacterDetailsTutorialContext>();
		context.rankUpBtn = details.rankUpBtn;
		context.backBtn = details.backBtn;

		GameObject popup = Engine.Find("Popups/CharacterDetailPopup") ?? AddPopup("CharacterDetailPopup");
		// Any GUI3DPopup already on the object is removed before RankUpPopUp is added.
		UnityEngine.Object.Destroy(popup.GetComponent<GUI3DPopup>());
		RankUpPopUp rankUp = popup.AddComponent<RankUpPopUp>();
		rankUp.layout = AddChild(popup, "Layout", typeof(GUI3DLayout)).GetComponent<GUI3DLayout>();
		// The gems group holds the hard-cash button, its price and the cards needed.
		GameObject gems = AddChild(rankUp.layout.gameObject, "RankUpGems");
		rankUp.hardCashBtn = AddChild(gems, "Gems", typeof(Button)).GetComponent<Button>();
		rankUp.hardCashTxt = AddChild(gems, "Price", typeof(GUI3DText)).GetComponent<GUI3DText>();
		rankUp.cardsNeededTxt = AddChild(gems, "CardsNeeded", typeof(GUI3DText)).GetComponent<GUI3DText>();
		// The coins group holds the soft-cash button and its price.
		GameObject coins = AddChild(rankUp.layout.gameObject, "RankUpCoins");
		rankUp.softCashBtn = AddChild(coins, "Coins", typeof(Button)).GetComponent<Button>();
		rankUp.softCashTxt = AddChild(coins, "Price", typeof(GUI3DText)).GetComponent<GUI3DText>();
	}
}
