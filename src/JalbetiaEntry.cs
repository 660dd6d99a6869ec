/// <summary>
/// Catalog row pairing a JalbetiaTypes value with a rarity and Prefab string.
/// </summary>
public class JalbetiaEntry {
	public JalbetiaTypes Type;
	public RarityTypes Rarity;
	public string Prefab;
}
