/// <summary>
/// Catalog row holding one float multiplier.
/// </summary>
public class MultipliersEntry {
	public float multiplier;
}
