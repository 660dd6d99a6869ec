// The host's part: builds the main scene as the engine would load it from the scene file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public partial class Scene {

	/// <summary>
	/// The four root objects of the hierarchy. Prefabs is never switched on, so its objects only
	/// serve as templates.
	/// </summary>
	public GameObject Managers, Gui, Popups, Prefabs;

	/// <summary>
	/// The engine is reset first, so every call starts from an empty world. All four roots stay
	/// inactive while the builders run. Later builders look up objects made by earlier ones
	/// (BuildTutorial, for example, finds Gui/Results and Gui/MissionDetails), so the builder order
	/// matters.
	/// </summary>
	public static Scene Build() {
		Engine.Reset();
		Scene s = new Scene();
		s.Managers = new GameObject("Managers");
		s.Gui = new GameObject("Gui");
		s.Popups = new GameObject("Popups");
		s.Prefabs = new GameObject("Prefabs");
		foreach(GameObject root in new[] { s.Managers, s.Gui, s.Popups, s.Prefabs }) {
			root.SetActive(false);
		}
		s.BuildAccount();
		s.BuildGui();
		s.BuildShop();
		s.BuildCharacters();
		s.BuildMissions();
		s.BuildRun();
		s.BuildAfterRun();
		s.BuildTutorial();
		s.BuildSettings();
		GameObject cam = AddChild(s.Managers, "Main Camera", typeof(CameraLookAtHelper));
		// The camera target is set after BuildRun, which creates Player. If there is no player the
		// target is null.
		cam.GetComponent<CameraLookAtHelper>().Target = s.Player ? s.Player.transform : null;
		AddChild(Engine.Find("Popups/Processing"), "WaitIcon", typeof(WaitIconRotation));
		// FillEmpty runs after every builder, so only references that no builder set get blank
		// objects.
		foreach(GameObject root in new[] { s.Managers, s.Gui, s.Popups, s.Prefabs }) {
			FillEmpty(root);
		}
		// Prefabs is left inactive on purpose.
		s.Managers.SetActive(true);
		s.Gui.SetActive(true);
		s.Popups.SetActive(true);
		// The first frames: the server gets ready, the account loads, the first screen shows.
		for(int i = 0; i < 10 && !PlayerAccount.Instance.IsReady; i++) {
			Engine.Step(Program.FrameTime);
		}
		Engine.Step(Program.FrameTime);
		return s;
	}

	partial void BuildAccount();
	partial void BuildGui();
	partial void BuildShop();
	partial void BuildCharacters();
	partial void BuildMissions();
	partial void BuildRun();
	partial void BuildAfterRun();
	partial void BuildTutorial();
	partial void BuildSettings();

	/// <summary>
	/// An existing object named after the type under Managers is reused, and so is a component
	/// already on it, so calling this twice returns the same manager.
	/// </summary>
	public T AddManager<T>() where T : Component {
		GameObject go = Engine.Find("Managers/" + typeof(T).Name) ?? AddChild(Managers, typeof(T).Name);
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	/// <summary>
	/// Screens start inactive under Gui.
	/// </summary>
	public GameObject AddScreen(string name, params Type[] components) {
		GameObject go = AddChild(Gui, name, components);
		go.SetActive(false);
		return go;
	}

	/// <summary>
	/// Popups start inactive under Popups.
	/// </summary>
	public GameObject AddPopup(string name, params Type[] components) {
		GameObject go = AddChild(Popups, name, components);
		go.SetActive(false);
		return go;
	}

	public GameObject Prefab(string name, params Type[] components) {
		return AddChild(Prefabs, name, components);
	}

	/// <summary>
	/// With no live parent the object becomes a root. Otherwise it keeps its local position, since
	/// worldPositionStays is false.
	/// </summary>
	public static GameObject AddChild(GameObject parent, string name, params Type[] components) {
		GameObject go = new GameObject(name);
		if(parent) {
			go.transform.SetParent(parent.transform, false);
		}
		foreach(Type t in components) {
			go.AddComponent(t);
		}
		return go;
	}

	// Inspector references the scene file would set: each empty one gets a blank object of its
	// type, a child named after the field.
	public static void FillEmpty(GameObject root) {
		// Works breadth first over pairs of (component, depth). Every component already in the
		// tree starts at depth 0, and components on newly made blanks are queued one deeper. Items
		// deeper than 2 are skipped, so chains of blanks stop after a few levels.
		var todo = new Queue<KeyValuePair<Component, int>>();
		foreach(Component c in root.GetComponentsInChildren<Component>(true)) {
			todo.Enqueue(new KeyValuePair<Component, int>(c, 0));
		}
		while(todo.Count > 0) {
			var item = todo.Dequeue();
			Component c = item.Key;
			if(item.Value > 2 || c is Transform) {
				continue;
			}
			// Walks from the component's own class up through its base classes, stopping at the
			// first type from the engine's assembly. Each level reads only the fields it declares.
			for(Type t = c.GetType(); t != null && t.Assembly != typeof(GameObject).Assembly; t = t.BaseType) {
				foreach(FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					// Only inspector fields are filled, and only those whose type is a concrete
					// UnityEngine.Object.
					if(!IsInspectorField(f) || !typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType) || f.FieldType.IsAbstract) {
						continue;
					}
					UnityEngine.Object current = f.GetValue(c) as UnityEngine.Object;
					// A reference that is already set, and still alive, is kept.
					if(current) {
						continue;
					}
					f.SetValue(c, Blank(c.gameObject, f.Name, f.FieldType, todo, item.Value + 1));
				}
			}
		}
	}

	/// <summary>
	/// A field counts when it is public or marked SerializeField, unless it is marked NonSerialized
	/// or HideInInspector.
	/// </summary>
	static bool IsInspectorField(FieldInfo f) {
		if(f.IsDefined(typeof(NonSerializedAttribute)) || f.IsDefined(typeof(HideInInspector))) {
			return false;
		}
		return f.IsPublic || f.IsDefined(typeof(SerializeField));
	}

	/// <summary>
	/// A GameObject field gets a new child. A Component field gets a child carrying that component,
	/// which is queued so its own fields are filled too; Transform uses the child's own transform.
	/// Any other UnityEngine.Object type is built with its parameterless constructor and named
	/// after the field.
	/// </summary>
	static UnityEngine.Object Blank(GameObject owner, string name, Type type, Queue<KeyValuePair<Component, int>> todo, int depth) {
		if(type == typeof(GameObject)) {
			return AddChild(owner, name);
		}
		if(typeof(Component).IsAssignableFrom(type)) {
			GameObject go = AddChild(owner, name);
			if(type == typeof(Transform)) {
				return go.transform;
			}
			Component c = go.AddComponent(type);
			todo.Enqueue(new KeyValuePair<Component, int>(c, depth));
			return c;
		}
		UnityEngine.Object o = (UnityEngine.Object) Activator.CreateInstance(type);
		o.name = name;
		return o;
	}
}
