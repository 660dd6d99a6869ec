// Stand-in for the Unity engine: objects, components, the scene hierarchy, lifecycle messages,
// Instantiate/Destroy and the host's frame step (Engine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute {
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute {
	}

	public class Object {
		string objectName = "";
		internal bool destroyed, dying;

		public string name {
			get {
				Component c = this as Component;
				return !ReferenceEquals(c, null) ? c.gameObject.name : objectName;
			}
			set {
				Component c = this as Component;
				if(!ReferenceEquals(c, null)) {
					c.gameObject.name = value;
				} else {
					objectName = value;
				}
			}
		}

		public static implicit operator bool(Object exists) {
			return !ReferenceEquals(exists, null) && !exists.destroyed;
		}

		public static bool operator ==(Object a, Object b) {
			bool aliveA = a, aliveB = b;
			if(!aliveA || !aliveB) {
				return aliveA == aliveB;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}

		/// <summary>
		/// Compares references only, so a destroyed object's Equals(null) is false in this stub,
		/// unlike Unity, whose Equals applies the same destroyed-equals-null rule as ==.
		/// </summary>
		public override bool Equals(object other) {
			return base.Equals(other);
		}

		public override int GetHashCode() {
			return base.GetHashCode();
		}

		public override string ToString() {
			return name + " (" + GetType().FullName + ")";
		}

		internal Object CloneMemberwise() {
			return (Object) MemberwiseClone();
		}

		public static T Instantiate<T>(T original) where T : Object {
			return (T) Engine.Clone(original, null);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object {
			return (T) Engine.Clone(original, parent);
		}

		/// <summary>
		/// Destruction runs at once in this stub, sending OnDisable and OnDestroy within the call,
		/// unlike Unity, which defers it to the end of the current frame; a Transform is skipped
		/// silently here, where Unity logs an error.
		/// </summary>
		public static void Destroy(Object obj) {
			if(!obj || obj.dying) {
				return;
			}
			if(obj is GameObject) {
				Engine.DestroyObject((GameObject) obj);
			} else if(obj is Component) {
				if(!(obj is Transform)) {
					Engine.DestroyComponent((Component) obj);
				}
			} else {
				obj.destroyed = true;
			}
		}

		/// <summary>
		/// Does nothing in this stub, unlike Unity, which keeps the object alive across scene
		/// loads; Engine.Reset still destroys it.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) {
		}

		public static T FindObjectOfType<T>() where T : Object {
			return FindObjectOfType<T>(false);
		}

		public static T FindObjectOfType<T>(bool includeInactive) where T : Object {
			T[] found = FindObjectsOfType<T>(includeInactive);
			return found.Length > 0 ? found[0] : null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object {
			return FindObjectsOfType<T>(false);
		}

		public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object {
			List<T> found = new List<T>();
			foreach(GameObject go in Engine.objects.ToArray()) {
				if(go.destroyed || (!includeInactive && !go.activeInHierarchy)) {
					continue;
				}
				if(go is T) {
					found.Add(go as T);
				}
				foreach(Component c in go.components) {
					if(c is T) {
						found.Add(c as T);
					}
				}
			}
			return found.ToArray();
		}
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal Transform trans;
		bool active = true;
		public int layer;

		public GameObject(string name) {
			this.name = name;
			trans = new Transform();
			trans.go = this;
			components.Add(trans);
			Engine.objects.Add(this);
		}

		public Transform transform { get { return trans; } }
		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy {
			get { return active && !destroyed && (ReferenceEquals(trans.parentT, null) || trans.parentT.go.activeInHierarchy); }
		}

		public void SetActive(bool value) {
			if(active == value) {
				return;
			}
			active = value;
			Engine.RefreshTree(this);
		}

		internal void CopyStateFrom(GameObject src) {
			active = src.active;
			layer = src.layer;
		}

		public T AddComponent<T>() where T : Component {
			return (T) AddComponent(typeof(T));
		}

		public Component AddComponent(Type type) {
			if(typeof(Transform).IsAssignableFrom(type)) {
				if(trans.GetType() != type) {
					trans.ReplaceBy((Transform) Activator.CreateInstance(type, true));
				}
				return trans;
			}
			Component c = NewComponent(type);
			Engine.Refresh(c);
			return c;
		}

		internal Component NewComponent(Type type) {
			Component c = (Component) Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() {
			foreach(Component c in components) {
				if(c is T) {
					return (T) (object) c;
				}
			}
			return default(T);
		}

		public T[] GetComponents<T>() {
			List<T> found = new List<T>();
			foreach(Component c in components) {
				if(c is T) {
					found.Add((T) (object) c);
				}
			}
			return found.ToArray();
		}

		public T GetComponentInChildren<T>() {
			T[] found = GetComponentsInChildren<T>(false);
			return found.Length > 0 ? found[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>() {
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) {
			List<T> found = new List<T>();
			Collect(this, includeInactive, found);
			return found.ToArray();
		}

		static void Collect<T>(GameObject go, bool includeInactive, List<T> found) {
			if(!includeInactive && !go.activeInHierarchy) {
				return;
			}
			foreach(Component c in go.components) {
				if(c is T) {
					found.Add((T) (object) c);
				}
			}
			foreach(Transform child in go.trans.children) {
				Collect(child.go, includeInactive, found);
			}
		}
	}

	public class Component : Object {
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.trans; } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
	}

	public class Behaviour : Component {
		[SerializeField]
		bool m_Enabled = true;
		internal bool awoken, running, started;

		public bool enabled {
			get { return m_Enabled; }
			set {
				if(m_Enabled != value) {
					m_Enabled = value;
					Engine.Refresh(this);
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour {
	}

	public class Transform : Component {
		internal Transform parentT;
		internal List<Transform> children = new List<Transform>();
		Vector3 localPos;
		Quaternion localRot = Quaternion.identity;
		Vector3 localScl = Vector3.one;

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }
		/// <summary>
		/// parent has no setter in this stub, unlike Unity, where assigning it reparents while
		/// keeping the world pose, as SetParent(value) does here.
		/// </summary>
		public Transform parent { get { return parentT; } }
		public int childCount { get { return children.Count; } }

		public Vector3 position {
			get { return ReferenceEquals(parentT, null) ? localPos : parentT.TransformPoint(localPos); }
			set { localPos = ReferenceEquals(parentT, null) ? value : parentT.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return ReferenceEquals(parentT, null) ? localRot : parentT.rotation * localRot; }
			set { localRot = ReferenceEquals(parentT, null) ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}

		public Vector3 lossyScale {
			get { return ReferenceEquals(parentT, null) ? localScl : Vector3.Scale(parentT.lossyScale, localScl); }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		/// <summary>
		/// An index out of range throws ArgumentOutOfRangeException from the list in this stub,
		/// unlike Unity, which throws a UnityException.
		/// </summary>
		public Transform GetChild(int index) {
			return children[index];
		}

		public Vector3 TransformPoint(Vector3 position) {
			Vector3 v = localPos + localRot * Vector3.Scale(localScl, position);
			return ReferenceEquals(parentT, null) ? v : parentT.TransformPoint(v);
		}

		public Vector3 InverseTransformPoint(Vector3 position) {
			Vector3 v = ReferenceEquals(parentT, null) ? position : parentT.InverseTransformPoint(position);
			v = Quaternion.Inverse(localRot) * (v - localPos);
			return new Vector3(Div(v.x, localScl.x), Div(v.y, localScl.y), Div(v.z, localScl.z));
		}

		static float Div(float a, float b) {
			return b == 0 ? 0 : a / b;
		}

		public void SetParent(Transform parent) {
			SetParent(parent, true);
		}

		public void SetParent(Transform parent, bool worldPositionStays) {
			Vector3 pos = position, scl = lossyScale;
			Quaternion rot = rotation;
			Attach(parent);
			if(worldPositionStays) {
				position = pos;
				rotation = rot;
				Vector3 ps = ReferenceEquals(parent, null) ? Vector3.one : parent.lossyScale;
				localScl = new Vector3(Div(scl.x, ps.x), Div(scl.y, ps.y), Div(scl.z, ps.z));
			}
			Engine.RefreshTree(go);
		}

		internal void Attach(Transform parent) {
			if(!ReferenceEquals(parentT, null)) {
				parentT.children.Remove(this);
			}
			parentT = parent;
			if(!ReferenceEquals(parent, null)) {
				parent.children.Add(this);
			}
		}

		internal void CopyPoseFrom(Transform src) {
			localPos = src.localPos;
			localRot = src.localRot;
			localScl = src.localScl;
		}

		internal void ReplaceBy(Transform t) {
			t.go = go;
			t.CopyPoseFrom(this);
			t.parentT = parentT;
			if(!ReferenceEquals(parentT, null)) {
				parentT.children[parentT.children.IndexOf(this)] = t;
			}
			t.children = children;
			foreach(Transform child in children) {
				child.parentT = t;
			}
			go.components[go.components.IndexOf(this)] = t;
			go.trans = t;
			destroyed = true;
		}

		public void LookAt(Transform target) {
			LookAt(target.position);
		}

		public void LookAt(Vector3 worldPosition) {
			Vector3 d = worldPosition - position;
			if(d != Vector3.zero) {
				rotation = Quaternion.LookRotation(d, Vector3.up);
			}
		}

		public void Rotate(Vector3 axis, float angle) {
			localRot = localRot * Quaternion.AngleAxis(angle, axis);
		}

		public Transform Find(string n) {
			Transform t = this;
			foreach(string part in n.Split('/')) {
				t = t.children.Find(c => c.go.name == part);
				if(ReferenceEquals(t, null)) {
					return null;
				}
			}
			return t;
		}
	}

	public class RectTransform : Transform {
		public Vector2 anchoredPosition {
			// Maps straight to localPosition x and y in this stub, unlike Unity, where
			// anchoredPosition is measured from the anchor reference point and differs from
			// localPosition whenever anchors and pivot do not line up.
			get { return localPosition; }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
	}

	// The host's side of the engine: frame step, reset and scene look-up.
	public static class Engine {
		internal static List<GameObject> objects = new List<GameObject>();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		public static void Step(float dt) {
			Time.Advance(dt);
			List<Behaviour> all = new List<Behaviour>();
			foreach(GameObject go in objects.ToArray()) {
				foreach(Component c in go.components) {
					if(c is MonoBehaviour) {
						all.Add((Behaviour) c);
					}
				}
			}
			foreach(Behaviour b in all) {
				if(b.running && !b.started) {
					b.started = true;
					Send(b, "Start");
				}
			}
			foreach(Behaviour b in all) {
				if(b.running && b.started) {
					Send(b, "Update");
				}
			}
			foreach(Behaviour b in all) {
				if(b.running && b.started) {
					Send(b, "LateUpdate");
				}
			}
			Input.EndFrame();
		}

		public static void Reset() {
			foreach(GameObject go in objects) {
				go.destroyed = true;
				foreach(Component c in go.components) {
					c.destroyed = true;
				}
			}
			objects.Clear();
			Time.Reset();
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			Input.EndFrame();
			Input.Reset();
			PlayerPrefs.Reload();
		}

		// Sends OnApplicationQuit to every behaviour of an active object; the host ends the program.
		public static void Quit() {
			foreach(MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>()) {
				Send(b, "OnApplicationQuit");
			}
		}

		public static GameObject Find(string path) {
			string[] parts = path.Split(new[] { '/' }, 2);
			foreach(GameObject go in objects) {
				if(ReferenceEquals(go.trans.parentT, null) && go.name == parts[0]) {
					if(parts.Length == 1) {
						return go;
					}
					Transform t = go.trans.Find(parts[1]);
					if(!ReferenceEquals(t, null)) {
						return t.go;
					}
				}
			}
			return null;
		}

		internal static void Send(Component target, string message) {
			MethodInfo m = FindMethod(target.GetType(), message);
			if(m == null) {
				return;
			}
			try {
				m.Invoke(target, null);
			} catch(TargetInvocationException e) {
				Debug.LogException(e.InnerException);
			}
		}

		static MethodInfo FindMethod(Type type, string message) {
			string key = type.FullName + "." + message;
			MethodInfo m;
			if(methods.TryGetValue(key, out m)) {
				return m;
			}
			for(Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			}
			methods[key] = m;
			return m;
		}

		internal static void Refresh(Component c) {
			Behaviour b = c as Behaviour;
			if(ReferenceEquals(b, null) || b.destroyed || b.dying) {
				return;
			}
			if(!b.awoken && b.go.activeInHierarchy) {
				b.awoken = true;
				Send(b, "Awake");
			}
			bool want = b.enabled && b.go.activeInHierarchy && !b.destroyed && !b.dying;
			if(want && !b.running) {
				b.running = true;
				Send(b, "OnEnable");
			} else if(!want && b.running) {
				b.running = false;
				Send(b, "OnDisable");
			}
		}

		internal static void RefreshTree(GameObject go) {
			foreach(Component c in Tree(go)) {
				Refresh(c);
			}
		}

		static List<Component> Tree(GameObject go) {
			List<Component> list = new List<Component>(go.components);
			foreach(Transform child in go.trans.children) {
				list.AddRange(Tree(child.go));
			}
			return list;
		}

		internal static void DestroyObject(GameObject go) {
			List<Component> all = Tree(go);
			foreach(Component c in all) {
				c.dying = true;
				c.go.dying = true;
			}
			foreach(Component c in all) {
				Behaviour b = c as Behaviour;
				if(!ReferenceEquals(b, null) && b.running) {
					b.running = false;
					Send(b, "OnDisable");
				}
			}
			foreach(Component c in all) {
				Behaviour b = c as Behaviour;
				if(!ReferenceEquals(b, null) && b.awoken) {
					Send(b, "OnDestroy");
				}
			}
			foreach(Component c in all) {
				c.destroyed = true;
				c.go.destroyed = true;
				objects.Remove(c.go);
			}
			go.trans.Attach(null);
		}

		internal static void DestroyComponent(Component c) {
			c.dying = true;
			Behaviour b = c as Behaviour;
			if(!ReferenceEquals(b, null)) {
				if(b.running) {
					b.running = false;
					Send(b, "OnDisable");
				}
				if(b.awoken) {
					Send(b, "OnDestroy");
				}
			}
			c.destroyed = true;
			c.go.components.Remove(c);
		}

		internal static Object Clone(Object original, Transform parent) {
			GameObject src = original as GameObject;
			if(original is Component) {
				src = ((Component) original).go;
			}
			if(ReferenceEquals(src, null)) {
				Object o = original.CloneMemberwise();
				o.name = original.name + "(Clone)";
				return o;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(src, parent, map);
			copy.name = src.name + "(Clone)";
			foreach(KeyValuePair<Object, Object> pair in map) {
				if(pair.Key is Component && !(pair.Key is Transform)) {
					CopyFields(pair.Key, pair.Value, map);
				}
			}
			if(ReferenceEquals(parent, null)) {
				copy.trans.position = src.trans.position;
				copy.trans.rotation = src.trans.rotation;
			}
			RefreshTree(copy);
			return map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map) {
			GameObject go = new GameObject(src.name);
			go.CopyStateFrom(src);
			if(go.trans.GetType() != src.trans.GetType()) {
				go.trans.ReplaceBy((Transform) Activator.CreateInstance(src.trans.GetType(), true));
			}
			go.trans.CopyPoseFrom(src.trans);
			go.trans.Attach(parent);
			map[src] = go;
			map[src.trans] = go.trans;
			foreach(Component c in src.components) {
				if(!(c is Transform)) {
					map[c] = go.NewComponent(c.GetType());
				}
			}
			foreach(Transform child in src.trans.children) {
				CopyTree(child.go, go.trans, map);
			}
			return go;
		}

		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map) {
			for(Type t = from.GetType(); t != typeof(Object); t = t.BaseType) {
				foreach(FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if(f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))
						|| typeof(Delegate).IsAssignableFrom(f.FieldType) || typeof(IDictionary).IsAssignableFrom(f.FieldType)) {
						continue;
					}
					// This stub shares plain class objects and multi-dimensional arrays with the
					// original, and gives lists new containers holding the same items, unlike
					// Unity, which serializes [Serializable] class fields into new instances and
					// skips types it cannot serialize.
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
		}

		static object Remap(object value, Dictionary<Object, Object> map) {
			Object o = value as Object;
			Object copy;
			if(!ReferenceEquals(o, null)) {
				return map.TryGetValue(o, out copy) ? copy : o;
			}
			Array a = value as Array;
			if(a != null && a.Rank == 1) {
				Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for(int i = 0; i < a.Length; i++) {
					na.SetValue(Remap(a.GetValue(i), map), i);
				}
				return na;
			}
			if(value != null && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>)) {
				IList list = (IList) Activator.CreateInstance(value.GetType());
				foreach(object item in (IList) value) {
					list.Add(Remap(item, map));
				}
				return list;
			}
			return value;
		}
	}
}
