using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Boost button of the mission details (boostType BoostXP or BoostCoin): shows whether that boost
/// is running and a click asks the owner to buy the boost of the character's rank.
/// </summary>
public class AddBoostBtn : MonoBehaviour {
	public ShopItemType boostType = ShopItemType.BoostXP;
	public Button button;
	public GameObject running;

	private IBoostButtons owner;
	private string boostId;

	void Awake() {
		button.onClick.AddListener(OnClick);
	}

	/// <summary>
	/// The id is the boost list's, e.g. rank 2 gives "Rank02_01_XP" or "Rank02_01_Coins".
	/// </summary>
	public void InitBtn(IBoostButtons owner, int rank) {
		this.owner = owner;
		boostId = "Rank0" + rank + "_01_" + (boostType == ShopItemType.BoostXP ? "XP" : "Coins");
		string id;
		string expireTime = PlayerAccount.Instance.GetActualCharacter().jalbetiaBoosts.BoostExpireTime(boostType.ToString(), out id);
		running.SetActive(expireTime != string.Empty);
	}

	void OnClick() {
		owner.OnPurchaseBoost(boostId);
	}
}
