using UnityEngine;

/// <summary>
/// Switches between layouts, the children of this object: LoadFromLayout shows the child of that
/// name, hides the other children and keeps the name in CurrentLayout.
/// </summary>
public class GUI3DLayout : MonoBehaviour {

	public string CurrentLayout;

	public void LoadFromLayout(string layoutName) {
		CurrentLayout = layoutName;
		Transform layout = transform.Find(layoutName);
		if(layout == null) {
			return;
		}
		for(int i = 0; i < transform.childCount; i++) {
			Transform child = transform.GetChild(i);
			child.gameObject.SetActive(child == layout);
		}
	}
}
