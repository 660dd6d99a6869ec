using System;

/// <summary>
/// Raises OnChangeState with the state (screen name) each GUI3DManager transition shows.
/// </summary>
public class GUI3DTransitionManager {

	public event Action<string> OnChangeState;

	public void ChangeState(string state) {
		if(OnChangeState != null) {
			OnChangeState(state);
		}
	}
}
