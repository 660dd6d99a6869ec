/// <summary>
/// The master list that holds BundleEntry rows.
/// </summary>
public class BundleMasterList : MasterList<BundleMasterList, BundleEntry> {
}
