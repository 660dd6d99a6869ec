/// <summary>
/// An XP boost row: id, multiplier and duration.
/// </summary>
public class BoostXPEntry {
	public string Id;
	public float Multiplier;
	public float Duration;
}
