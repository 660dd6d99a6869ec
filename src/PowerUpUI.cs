using UnityEngine;

/// <summary>
/// Shows a power-up's level out of MaxLevel on its shop button.
/// </summary>
public class PowerUpUI : MonoBehaviour {

	public const int MaxLevel = 5;

	public GUI3DText levelTxt;
	private ItemDef item;

	public void SetPowerUpData(ItemDef item) {
		this.item = item;
		RefreshPowerUpData();
	}

	public void RefreshPowerUpData() {
		levelTxt.SetTags(MonoBehaviorSingleton<PlayerAccount>.Instance.GetPowerUpLevel(item.id), MaxLevel);
	}
}
