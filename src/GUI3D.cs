using UnityEngine;

/// <summary>
/// A screen or popup of the GUI3D framework; GUI3DManager shows it by its GameObject name.
/// </summary>
public class GUI3D : MonoBehaviour {

	public void Show(bool init, GUI3DScreenParameters parameters) {
		gameObject.SetActive(true);
		if(init) {
			Init(parameters);
		}
		OnGui3DRefresh();
	}

	protected virtual void Init(GUI3DScreenParameters parameters) {
	}

	protected virtual void OnGui3DRefresh() {
	}
}
