using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A screen's part in the flow tutorial: it listens to the steps, sends the screen's event each
/// time the screen opens, locks buttons and shows the panel while a step runs on it.
/// </summary>
public class TutorialContext : MonoBehaviour, ITutorialEvent {

	/// <summary>
	/// None for a screen that sends its own events.
	/// </summary>
	public FlowScreenEvns screenEvent = FlowScreenEvns.None;

	bool started;
	bool reopened;

	// Registered on the first opening, before the screen's own script can send its event.
	void Awake() {
		FlowTutorialManager.Instance.AddListener(this);
	}

	public virtual void Start() {
		started = true;
		SendScreenEvent();
	}

	// A later opening sends on its first frame, as Start does, once the screen has been set up.
	void OnEnable() {
		reopened = started;
	}

	void Update() {
		if(reopened) {
			reopened = false;
			SendScreenEvent();
		}
	}

	void SendScreenEvent() {
		if(screenEvent != FlowScreenEvns.None) {
			FlowTutorialManager.Instance.SendEvent(screenEvent);
		}
	}

	public void On(FlowStates state) {
		if(!gameObject.activeInHierarchy) {
			return;
		}
		DeactivateButtons(state);
		TutorialFlowScreen.Instance.ShowMainPanel(state, SpecificLayout());
	}

	public virtual void DeactivateButtons(FlowStates state) {
	}

	public virtual string SpecificLayout() {
		return "Down";
	}

	/// <summary>
	/// Leaves active interactable (none if null) and locks the others.
	/// </summary>
	public void ManageBtns(Button active, params Button[] others) {
		if(active) {
			active.interactable = true;
		}
		foreach(Button btn in others) {
			btn.interactable = false;
		}
	}
}
