/// <summary>
/// Catalog row with a power-up type and soft and hard price arrays.
/// </summary>
public class PowerUpEntry {
	public PowerUpTypes Type;
	public int[] PriceSoftCash;
	public int[] PriceHardCash;
}
