/// <summary>
/// Shot kinds Ground, Jump and DoubleJump, numbered 0 to 2.
/// </summary>
public enum ShootType {
	Ground,
	Jump,
	DoubleJump
}
