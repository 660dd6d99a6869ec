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

	public virtual void Start() {
		started = true;
		FlowTutorialManager.Instance.AddListener(this);
		SendScreenEvent();
	}

	void OnEnable() {
		// The first opening sends from Start, once the listener is registered.
		if(started) {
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
