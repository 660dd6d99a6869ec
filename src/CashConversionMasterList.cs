/// <summary>
/// The master list that holds CashConversionEntry rows.
/// </summary>
public class CashConversionMasterList : MasterList<CashConversionMasterList, CashConversionEntry> {
}
