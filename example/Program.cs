// The host: builds the scene, runs frames and reads host commands from standard input, one a line.
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program {

	/// <summary>
	/// Every simulated frame advances the engine by this fixed step, so one second of game time is
	/// 30 frames.
	/// </summary>
	public const float FrameTime = 1f / 30f;
	/// <summary>
	/// Numbers in commands are parsed and printed with the invariant culture, so "0.5" means the
	/// same on any machine.
	/// </summary>
	static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

	/// <summary>
	/// The "ready" line means the scene is built and its first frames have run. Each command is
	/// echoed with "&gt; " so its output can be matched to it. Blank lines and lines starting with
	/// # are skipped. The loop ends at end of input or when Run returns false. A failing command
	/// prints only its message, using the inner exception's message when there is one, and the
	/// session goes on.
	/// </summary>
	public static void Main(string[] args) {
		Scene.Build();
		Console.WriteLine("ready");
		string line;
		while((line = Console.ReadLine()) != null) {
			line = line.Trim();
			if(line.Length == 0 || line.StartsWith("#")) {
				continue;
			}
			Console.WriteLine("> " + line);
			try {
				if(!Run(line)) {
					break;
				}
			} catch(Exception e) {
				Console.WriteLine("error: " + (e.InnerException ?? e).Message);
			}
		}
	}

	// Runs one host command; false ends the session.
	public static bool Run(string line) {
		// The line is split into at most three pieces, so the third piece keeps its spaces. arg is
		// everything after the first space. For example, "move 0 1 2" gives p = ["move", "0", "1
		// 2"] and arg = "0 1 2".
		string[] p = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		string arg = p.Length > 1 ? line.Substring(line.IndexOf(' ') + 1).Trim() : "";
		switch(p[0]) {
			case "transition":
				GUI3DManager.Instance.ExecuteTransition(arg);
				Frames(1);
				break;
			case "click":
				Click(Get(arg).GetComponent<Button>(), arg);
				break;
			case "close":
				GUI3DPopup popup = GUI3DPopupManager.Instance.CurrentPopup;
				if(popup == null) {
					throw new Exception("no popup open");
				}
				// The popup's own buttons answer: Ok/Yes its OkButton, No/Cancel its CloseButton.
				Button answer = (PopupResult) Enum.Parse(typeof(PopupResult), arg, true) == PopupResult.Yes ? popup.OkButton : popup.CloseButton;
				// The label names the popup and the button, or the given argument when the button
				// is missing, so Click's error message says which one failed.
				Click(answer, popup.name + "/" + (answer ? answer.name : arg));
				break;
			case "key":
				Input.PressKey((KeyCode) Enum.Parse(typeof(KeyCode), arg, true));
				Frames(1);
				break;
			case "swipe":
				Swipe(arg);
				break;
			// The release, press and release each get their own frame, so the press shows up as a
			// change from the frame before. Two more frames then let the tap be acted on.
			case "tap":
				Input.SetButton("Fire1", false);
				Frames(1);
				Input.SetButton("Fire1", true);
				Frames(1);
				Input.SetButton("Fire1", false);
				Frames(2);
				break;
			case "move":
				string[] v = arg.Split(' ');
				CharHelper.GetPlayerTransform().position = new Vector3(F(v[0]), F(v[1]), F(v[2]));
				Frames(1);
				break;
			case "type":
				Get(p[1]).GetComponent<InputField>().text = p.Length > 2 ? p[2] : "";
				break;
			case "slider":
				Get(p[1]).GetComponent<Slider>().value = F(p[2]);
				Frames(1);
				break;
			case "frames":
				Frames(int.Parse(arg, Inv));
				break;
			case "wait":
				// Seconds are turned into frames, rounding up: 0.1 s gives 0.1 / (1/30) = 3
				// frames, and 0.05 s gives 1.5, which rounds up to 2.
				Frames(Mathf.CeilToInt(F(arg) / FrameTime));
				break;
			case "show":
				Show(arg);
				break;
			// Sets a flag on the ad class for the next use. "request" fails the next request,
			// "reward" closes the next show early, and any other word fails the next show.
			case "adfail":
				if(arg == "request") {
					MoPub.FailNextRequest = true;
				} else if(arg == "reward") {
					MoPub.CloseNextShowEarly = true;
				} else {
					MoPub.FailNextShow = true;
				}
				break;
			case "online":
				// "off" makes the network unreachable; any other argument makes it reachable
				// through the local network.
				Application.internetReachability = arg == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
				break;
			case "quit":
				// Returning false stops Main's loop once the engine has quit.
				Engine.Quit();
				return false;
			default:
				// An unknown command only prints an error; the session keeps reading.
				Console.WriteLine("error: unknown command " + p[0]);
				break;
		}
		return true;
	}

	// A player can press only a button that is shown and not locked.
	static void Click(Button b, string path) {
		// A null button is reported with the path the caller gave.
		if(b == null) {
			throw new Exception("no button at " + path);
		}
		// If the button is interactable, the failure must be that it is inactive, so it is
		// reported as hidden; every non-interactable button is reported as locked, inactive or
		// not.
		if(!b.gameObject.activeInHierarchy || !b.interactable) {
			throw new Exception("button " + path + (b.interactable ? " is hidden" : " is locked"));
		}
		// The click listeners are invoked directly, then one frame runs so their effects take
		// hold.
		b.onClick.Invoke();
		Frames(1);
	}

	public static void Frames(int n) {
		for(int i = 0; i < n; i++) {
			Engine.Step(FrameTime);
		}
	}

	// A finger drag of 200 pixels over three frames, as InputManager reads a swipe.
	public static void Swipe(string dir) {
		// Each of the four words becomes a unit vector; any other word throws with the usage text.
		Vector3 d = dir == "left" ? Vector3.left : dir == "right" ? Vector3.right : dir == "up" ? Vector3.up : dir == "down" ? Vector3.down : throw new Exception("swipe left|right|up|down");
		Vector3 start = new Vector3(400, 400, 0);
		Input.mousePosition = start;
		Input.SetButton("Fire1", false);
		Frames(1);
		Input.SetButton("Fire1", true);
		Frames(1);
		// The pointer moves 200 pixels while the button is held. A left swipe, for example, goes
		// from (400, 400) to (200, 400).
		Input.mousePosition = start + d * 200f;
		Frames(1);
		Input.SetButton("Fire1", false);
		Frames(1);
	}

	static float F(string s) {
		return float.Parse(s, Inv);
	}

	// An object path; "Name[i]" is the i-th child of that name (from 0), as rows made from one prefab share it.
	static GameObject Get(string path) {
		// The first part is looked up as a root with Engine.Find; each later part is matched by
		// name among the direct children of the previous object only.
		string[] parts = path.Split('/');
		GameObject go = Engine.Find(parts[0]);
		for(int i = 1; i < parts.Length && go != null; i++) {
			string name = parts[i];
			int index = 0;
			if(name.EndsWith("]") && name.Contains("[")) {
				index = int.Parse(name.Substring(name.LastIndexOf('[') + 1).TrimEnd(']'), Inv);
				name = name.Substring(0, name.LastIndexOf('['));
			}
			Transform t = go.transform;
			go = null;
			for(int c = 0; c < t.childCount && go == null; c++) {
				// The index is counted down only on children whose name matches. So "Row[1]" skips
				// the first Row and returns the second, whatever other children lie in between.
				if(t.GetChild(c).name == name && index-- == 0) {
					go = t.GetChild(c).gameObject;
				}
			}
		}
		// A missing step anywhere leaves go null, and the error reports the whole path.
		if(go == null) {
			throw new Exception("no object at " + path);
		}
		return go;
	}

	/// <summary>
	/// These member names are printed for any component that has a public instance property or
	/// field by that name.
	/// </summary>
	static readonly string[] Shown = { "text", "fillAmount", "interactable", "value", "CurrentLayout", "lastTrigger", "state", "SoundVolume", "MusicVolume" };

	/// <summary>
	/// "run" and "account" are reserved words; any other argument is treated as an object path and
	/// dumped as a tree.
	/// </summary>
	public static void Show(string path) {
		if(path == "run") {
			Scene.ShowRun();
			return;
		}
		if(path == "account") {
			PlayerAccount a = PlayerAccount.Instance;
			Console.WriteLine("wallet: soft " + a.GetWallet().SoftCash + ", hard " + a.GetWallet().HardCash);
			Console.WriteLine("lives: " + LivesManager.Instance.ActualLives + " canPlay " + LivesManager.Instance.canPlay + " next " + LivesManager.Instance.timeNextLife);
			CharacterProgress c = a.GetActualCharacter();
			// The character line appears only when the account has a current character.
			if(c != null) {
				Console.WriteLine("character: " + c.jalbetiaDefinition.jalbetiaType + " level " + c.Level + " rank " + c.Rank + " cards " + c.CardsCount);
			}
			GUI3DPopup popup = GUI3DPopupManager.Instance.CurrentPopup;
			Console.WriteLine("popup: " + (popup ? popup.name : "none"));
			return;
		}
		Print(Get(path), "");
	}

	/// <summary>
	/// Prints the object's name, marked when it is itself inactive, then one line per component
	/// except Transform, then each child two spaces deeper.
	/// </summary>
	static void Print(GameObject go, string indent) {
		Console.WriteLine(indent + go.name + (go.activeSelf ? "" : " (inactive)"));
		foreach(Component c in go.GetComponents<Component>()) {
			if(c is Transform) {
				continue;
			}
			string s = "";
			foreach(string m in Shown) {
				object val = Member(c, m);
				// Members that are null or hold an empty string are left out, so a line shows only
				// what is set.
				if(val != null && !(val is string str && str.Length == 0)) {
					s += " " + m + "=" + Convert.ToString(val, Inv);
				}
			}
			if(c is Behaviour bh && !bh.enabled) {
				s += " (disabled)";
			}
			Console.WriteLine(indent + "  [" + c.GetType().Name + "]" + s);
		}
		for(int i = 0; i < go.transform.childCount; i++) {
			Print(go.transform.GetChild(i).gameObject, indent + "  ");
		}
	}

	/// <summary>
	/// A public instance property with no index parameters is tried first, then a public field. If
	/// neither exists, null is returned and Print skips the name.
	/// </summary>
	static object Member(object o, string name) {
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public;
		PropertyInfo pi = o.GetType().GetProperty(name, flags);
		if(pi != null && pi.GetIndexParameters().Length == 0) {
			return pi.GetValue(o);
		}
		FieldInfo fi = o.GetType().GetField(name, flags);
		return fi != null ? fi.GetValue(o) : null;
	}
}
