/// <summary>
/// Shop item kinds; HardCash is 0 here but 1 in RewardType.
/// </summary>
public enum ShopItemType {
	HardCash,
	SoftCash,
	PowerUp,
	Bundle,
	BoostCoin,
	BoostXP,
}
