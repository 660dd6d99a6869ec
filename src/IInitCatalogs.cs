/// <summary>
/// Contract with a single InitCatalogs call that takes and returns nothing.
/// </summary>
public interface IInitCatalogs {
	void InitCatalogs();
}
