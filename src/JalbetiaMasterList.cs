/// <summary>
/// Catalog of JalbetiaEntry rows, read from Data/JalbetiaMasterList.json by MasterList.
/// </summary>
public class JalbetiaMasterList : MasterList<JalbetiaMasterList, JalbetiaEntry> {
}
