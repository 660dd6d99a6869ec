using UnityEngine;


/// <summary>
/// Base of the game's managers: Instance is the scene's component of type T (a subclass counts)
/// or, when the scene has none, a new GameObject holding a T. Initialize runs once, from Awake.
/// </summary>
public class MonoBehaviorSingleton<T> : MonoBehaviour where T : MonoBehaviour {

	private static T instance;
	private bool initialized;

	public static T Instance {
		get {
			if(!instance) {
				instance = Object.FindObjectOfType<T>(true);
				if(!instance) {
					instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
			}
			return instance;
		}
	}

	public static bool IsAvailable() {
		if(!instance) {
			instance = Object.FindObjectOfType<T>(true);
		}
		return instance;
	}

	protected virtual void Awake() {
		if(!instance) {
			instance = this as T;
		}
		if(!initialized) {
			initialized = true;
			Initialize();
		}
	}

	protected virtual void Initialize() {
	}
}
