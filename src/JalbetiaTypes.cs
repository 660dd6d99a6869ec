/// <summary>
/// Jalbetia kinds: None is -1, and FlyingKick to ScorpionKick take 0 to 4.
/// </summary>
public enum JalbetiaTypes {
	None = -1,
	FlyingKick = 0,
	BicycleKick,
	HeelKick,
	Volley,
	ScorpionKick,
}
