/// <summary>
/// Contract with one handler that receives the id of a boost purchase.
/// </summary>
public interface IBoostButtons {
	void OnPurchaseBoost(string id);
}
