/// <summary>
/// Catalog of LevelExperienceEntry rows from Data/LevelExperienceMasterList.json.
/// </summary>
public class LevelExperienceMasterList : MasterList<LevelExperienceMasterList, LevelExperienceEntry> {
}
