/// <summary>
/// Rarity tiers from Normal (0) up to Legendary (3).
/// </summary>
public enum RarityTypes {
	Normal,
	Rare,
	Epic,
	Legendary,
}
