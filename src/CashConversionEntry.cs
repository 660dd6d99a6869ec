/// <summary>
/// A conversion row that pairs soft cash with hard cash.
/// </summary>
public class CashConversionEntry {
	public int SoftCash;
	public int HardCash;
}
