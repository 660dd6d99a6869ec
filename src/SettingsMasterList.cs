/// <summary>
/// Catalog of SettingEntry rows from Data/SettingsMasterList.json, looked up by id.
/// </summary>
public class SettingsMasterList : MasterList<SettingsMasterList, SettingEntry> {
}
