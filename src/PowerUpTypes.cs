/// <summary>
/// Power-up kinds; catalog files may write them as names, e.g. "PowerUpShield".
/// </summary>
public enum PowerUpTypes {
	PowerUpMagnet,
	PowerUpShield,
}
