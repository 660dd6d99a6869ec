using UnityEngine;

/// <summary>
/// The menu camera that frames the 3D character; each GUI state that shows the character names the
/// framing it wants.
/// </summary>
public class JalbetiaMenuCamera : MonoBehaviour {

	public enum State {
		MainMenu,
		CharacterDetails
	}

	public State state;

	public void SetState(State state) {
		this.state = state;
	}
}
