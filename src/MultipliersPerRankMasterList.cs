/// <summary>
/// Catalog of MultipliersEntry rows from Data/MultipliersPerRankMasterList.json.
/// </summary>
public class MultipliersPerRankMasterList : MasterList<MultipliersPerRankMasterList, MultipliersEntry> {
}
