/// <summary>
/// Catalog of VirtualCurrencyEntry rows from Data/VirtualCurrencyMasterList.json.
/// </summary>
public class VirtualCurrencyMasterList : MasterList<VirtualCurrencyMasterList, VirtualCurrencyEntry> {
}
