using UnityEngine;

/// <summary>
/// Builds character models by mesh name. The art is not part of this project, so a model is a blank
/// placeholder object named after its mesh, with the Animator the menu drives.
/// </summary>
public class CharacterFactory : MonoBehaviorSingleton<CharacterFactory> {

	private RuntimeAnimatorController mainMenuController;

	public GameObject GetModel(string meshName) {
		GameObject model = new GameObject(meshName);
		model.AddComponent<Animator>();
		return model;
	}

	public RuntimeAnimatorController GetMainMenuController() {
		if(mainMenuController == null) {
			mainMenuController = new RuntimeAnimatorController();
		}
		return mainMenuController;
	}
}
