/// <summary>
/// Catalog row with a card count and a soft cash amount.
/// </summary>
public class RankUpPowerEntry {
	public int cards;
	public int softCash;
}
