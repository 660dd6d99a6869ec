/// <summary>
/// Catalog of ShopEntry rows from Data/ShopMasterList.json.
/// </summary>
public class ShopMasterList : MasterList<ShopMasterList, ShopEntry> {
}
