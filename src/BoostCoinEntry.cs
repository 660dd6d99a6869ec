/// <summary>
/// A coin boost row: id, multiplier and duration.
/// </summary>
public class BoostCoinEntry {
	public string Id;
	public float Multiplier;
	public float Duration;
}
