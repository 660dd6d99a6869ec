using UnityEngine;

/// <summary>
/// Base of the GUI3D animations; raises TransitionEndEvent when one ends.
/// </summary>
public class GUI3DTransition : MonoBehaviour {

	public delegate void OnTransitionEndEvent(GUI3DOnTransitionEndEvent evt);

	public event OnTransitionEndEvent TransitionEndEvent;

	protected void EndTransition() {
		if(TransitionEndEvent != null) {
			TransitionEndEvent(new GUI3DOnTransitionEndEvent());
		}
	}
}
