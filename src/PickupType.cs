/// <summary>
/// Order matters: every value from SpecialItem1 on is a special item (PickUpItem). PowerUp is the
/// power-up pickups' type (a pickup of type None is never collected).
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
	PowerUp,
	SpecialItem1
}
