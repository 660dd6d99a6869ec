/// <summary>
/// Catalog row holding a single integer setting value.
/// </summary>
public class SettingEntry {
	public int IntValue;
}
