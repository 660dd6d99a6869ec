/// <summary>
/// The master list that holds BoostCoinEntry rows.
/// </summary>
public class BoostCoinMasterList : MasterList<BoostCoinMasterList, BoostCoinEntry> {
}
