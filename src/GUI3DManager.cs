using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Shows the screens, children of this object, by name. Data/GUI3DTransitions.txt maps each
/// transition to the screens it shows: the first is the new state, the others stay shown with
/// it (the top bar); a transition to a popup opens that popup. "back" returns to the previous
/// state; going to a state already in the history goes back to it. The "start" transition runs
/// once the player account has loaded. The screens that the table names on its "anew" line are made anew from their scene
/// original each time they are shown, so that their Start runs again.
/// </summary>
public class GUI3DManager : MonoBehaviorSingleton<GUI3DManager> {

	private GUI3DTransitionManager transitionManager = new GUI3DTransitionManager();
	private Dictionary<string, string[]> transitions;
	private List<KeyValuePair<string[], GUI3DScreenParameters>> history = new List<KeyValuePair<string[], GUI3DScreenParameters>>();
	private string[] current;
	private GUI3DScreenParameters currentParameters;
	private Dictionary<string, GameObject> originals = new Dictionary<string, GameObject>();
	private GameObject originalsHolder;

	public GUI3DTransitionManager TransitionManager {
		get { return transitionManager; }
	}

	void Update() {
		if(current == null && MonoBehaviorSingleton<PlayerAccount>.Instance.IsReady) {
			ExecuteTransition("start");
		}
	}

	/// <summary>
	/// The state's screen is refreshed when it is on top again, after the last popup closed.
	/// </summary>
	public void RefreshCurrent() {
		GUI3D gui = current != null ? GetActiveGUI(current[0]) : null;
		if(gui != null) {
			gui.Show(false, null);
		}
	}

	public void ExecuteTransition(string transitionName, GUI3DScreenParameters parameters = null, bool transition = true, object unknownArg = null) {
		string[] screens;
		bool back = transitionName == "back";
		if(back) {
			if(history.Count == 0) {
				return;
			}
			screens = history[history.Count - 1].Key;
			parameters = history[history.Count - 1].Value;
			history.RemoveAt(history.Count - 1);
		} else {
			// The "anew" line of the table is not a transition.
			if(transitionName == "anew" || !GetTransitions().TryGetValue(transitionName, out screens)) {
				Debug.LogWarning("No transition " + transitionName);
				return;
			}
			if(transform.Find(screens[0]) == null) {
				GUI3DPopupManager.Instance.ShowPopup(screens[0]);
				return;
			}
			int index = history.FindIndex(s => s.Key[0] == screens[0]);
			if(index >= 0) {
				history.RemoveRange(index, history.Count - index);
			} else if(current != null && current[0] != screens[0]) {
				history.Add(new KeyValuePair<string[], GUI3DScreenParameters>(current, currentParameters));
			}
		}
		current = screens;
		currentParameters = parameters;
		for(int i = 0; i < transform.childCount; i++) {
			GameObject child = transform.GetChild(i).gameObject;
			if(Array.IndexOf(screens, child.name) < 0) {
				child.SetActive(false);
			}
		}
		// The state changes first, so that a screen's init has the last word (CharacterDetails
		// shows its own character's model).
		transitionManager.ChangeState(screens[0]);
		// Going back re-inits only a screen made anew, with the parameters it had.
		bool init = Renew(screens[0]) || !back;
		for(int i = 0; i < screens.Length; i++) {
			GUI3D gui = GetGUI(screens[i]);
			if(gui != null) {
				gui.Show(i == 0 && init, parameters);
			}
		}
	}

	bool Renew(string screen) {
		string[] anew;
		Transform shown = transform.Find(screen);
		if(!GetTransitions().TryGetValue("anew", out anew) || Array.IndexOf(anew, screen) < 0 || shown == null) {
			return false;
		}
		GameObject original;
		if(originals.TryGetValue(screen, out original)) {
			Destroy(shown.gameObject);
		} else {
			if(originalsHolder == null) {
				originalsHolder = new GameObject("GUI3DOriginals");
				originalsHolder.SetActive(false);
			}
			original = shown.gameObject;
			original.transform.SetParent(originalsHolder.transform, false);
			originals[screen] = original;
		}
		GameObject copy = Instantiate(original, transform);
		copy.name = screen;
		return true;
	}

	public GUI3D GetActiveGUI(string guiName) {
		GUI3D gui = GetGUI(guiName);
		return gui != null && gui.gameObject.activeSelf ? gui : null;
	}

	GUI3D GetGUI(string guiName) {
		Transform child = transform.Find(guiName);
		if(child == null) {
			return null;
		}
		// A screen script added beside the generic GUI3D comes later and is the one used.
		GUI3D[] components = child.gameObject.GetComponents<GUI3D>();
		return components.Length > 0 ? components[components.Length - 1] : null;
	}

	Dictionary<string, string[]> GetTransitions() {
		if(transitions == null) {
			transitions = new Dictionary<string, string[]>();
			foreach(string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Data", "GUI3DTransitions.txt"))) {
				string[] words = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				if(words.Length > 1 && !line.StartsWith("#")) {
					transitions[words[0]] = new ArraySegment<string>(words, 1, words.Length - 1).ToArray();
				}
			}
		}
		return transitions;
	}
}
