using UnityEngine;

/// <summary>
/// The tutorial's main panel: the localized message of the current step, placed by its layout
/// ("Up" or "Down").
/// </summary>
public class TutorialFlowScreen : MonoBehaviorSingleton<TutorialFlowScreen> {

	public GameObject mainPanel;
	public GUI3DLayout layout;
	public GUI3DText message;

	public void ShowMainPanel(FlowStates state, string layoutName) {
		mainPanel.SetActive(true);
		layout.LoadFromLayout(layoutName);
		message.SetText("FlowTutorial", state.ToString());
	}

	public void ShutDownMainPanel() {
		mainPanel.SetActive(false);
	}
}
