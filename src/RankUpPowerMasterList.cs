/// <summary>
/// Catalog of RankUpPowerEntry rows from Data/RankUpPowerMasterList.json.
/// </summary>
public class RankUpPowerMasterList : MasterList<RankUpPowerMasterList, RankUpPowerEntry> {
}
