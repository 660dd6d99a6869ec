/// <summary>
/// Tells the player coins are missing and offers gems for them; the opener reads the offer back
/// through GetParams when the popup closes.
/// </summary>
public class NotEnoughCoinsPopup : GUI3DPopup {

	public enum Type {
		PurchaseItemAfter
	}

	public class Parameters : GUI3DPopupParameters {
		public Type type;
		public int HardCashCost;
		public int SoftCashAmount;
		public ItemDef ItemToPurchase;

		public Parameters() {
		}

		public Parameters(Type type, int hardCashCost, int softCashAmount, ItemDef itemToPurchase) {
			this.type = type;
			HardCashCost = hardCashCost;
			SoftCashAmount = softCashAmount;
			ItemToPurchase = itemToPurchase;
		}
	}

	public GUI3DText descriptionTxt;
	private Parameters parameters;

	protected override void OnPopupInit(GUI3DPopupParameters popupParams) {
		base.OnPopupInit(popupParams);

		parameters = (Parameters)popupParams;
		descriptionTxt.SetTags(parameters.SoftCashAmount, parameters.HardCashCost);
	}

	public Parameters GetParams() {
		return parameters;
	}
}
