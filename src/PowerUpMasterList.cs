/// <summary>
/// Catalog of PowerUpEntry rows from Data/PowerUpMasterList.json.
/// </summary>
public class PowerUpMasterList : MasterList<PowerUpMasterList, PowerUpEntry> {
}
