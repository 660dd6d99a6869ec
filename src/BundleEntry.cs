/// <summary>
/// A bundle row: id and four rarity probabilities.
/// </summary>
public class BundleEntry {
	public string Id;
	public float NormalProbability;
	public float RareProbability;
	public float EpicProbability;
	public float LegendaryProbability;
}
