/// <summary>
/// One achievement row: two store keys, its type and a value.
/// </summary>
public class AchievementsEntry {
	public string KeyAndroid;
	public string KeyiTunes;
	public AchievementsType Type;
	public int Value;
}
