/// <summary>
/// Order matters: every value from SpecialItem1 on is a special item (PickUpItem).
/// </summary>
public enum PickupType {
	None,
	SoftCash,
	HardCash,
	AlienRegular,
	AlienGoalkepper,
	AlienFly,
	AlienAir,
	AlienRobusto,
	SpecialItem1,
	SpecialItem2,
	SpecialItem3
}
