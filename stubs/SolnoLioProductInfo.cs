// Stands in for the billing plug-in's product data: a store product's id and price.
public class SolnoLioProductInfo {

	public string Id;
	public string CurrencySymbol;
	public string Price;
}
