using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A character's card: name, level, rank and cards, laid out for the album or a mission's
/// requirements. A clickable card opens the character's details.
/// </summary>
public class Card : MonoBehaviour {

	public GUI3DLayout layout;
	public Button button;
	public GUI3DText nameTxt;
	public GUI3DText levelTxt;
	public GUI3DText rankTxt;
	public GUI3DText cardsTxt;
	public GUI3DText requirementTxt;

	private CharacterProgress character;

	public void SetData(CharacterProgress character, ScreenMode mode, bool clickable) {
		this.character = character;

		nameTxt.SetTags(CharacterName(character.jalbetiaDefinition.jalbetiaType));
		levelTxt.SetTags(character.Level, character.LevelCap);
		rankTxt.SetTags(character.Rank);
		cardsTxt.SetTags(character.CardsCount);

		if(clickable) {
			button.onClick.AddListener(OnClick);
		}
	}

	public void NormalLayout() {
		layout.LoadFromLayout("Normal");
	}

	public void DisableCard() {
		layout.LoadFromLayout("Disabled");
		button.interactable = false;
	}

	public void MainQuest(bool canPlay, int minLevelReq, int minRankReq) {
		if(canPlay) {
			NormalLayout();
			return;
		}
		layout.LoadFromLayout("MainQuestLocked");
		requirementTxt.SetTags(minLevelReq, minRankReq);
	}

	/// <summary>
	/// jalbetiaType is the character the side quest needs, or -1 when the current one may play it.
	/// </summary>
	public void SideQuest(int jalbetiaType) {
		if(jalbetiaType < 0) {
			NormalLayout();
			return;
		}
		layout.LoadFromLayout("SideQuest");
		requirementTxt.SetTags(CharacterName((JalbetiaTypes)jalbetiaType));
	}

	private string CharacterName(JalbetiaTypes type) {
		return GUI3DLocalization.Instance.GetText("CharacterNames", type.ToString(), "Jalbetia");
	}

	private void OnClick() {
		if(button.interactable) {
			CharacterScreenParameters parameters = new CharacterScreenParameters();
			parameters.charIdSelected = character.Id;
			MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("ToCharacterDetails", parameters);
		}
	}
}
