/// <summary>
/// Reward kinds: SoftCash is 0, HardCash 1 and Life 2.
/// </summary>
public enum RewardType {
	SoftCash,
	HardCash,
	Life
}
