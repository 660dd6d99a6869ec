/// <summary>
/// Catalog row holding one int array, experiencePerRange.
/// </summary>
public class LevelExperienceEntry {
	public int[] experiencePerRange;
}
