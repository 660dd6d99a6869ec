/// <summary>
/// The master list that holds BoostXPEntry rows.
/// </summary>
public class BoostXPMasterList : MasterList<BoostXPMasterList, BoostXPEntry> {
}
