/// <summary>
/// In app purchase product.
/// </summary>
public class GameEngineInAppPurchaseProduct 
{
	/// <summary>
	/// Gets or sets the product identifier.
	/// </summary>
	/// <value>The product identifier.</value>
	public string productIdentifier;

	/// <summary>
	/// Gets or sets the title.
	/// </summary>
	/// <value>The title.</value>
	public string title;

	/// <summary>
	/// Gets or sets the price.
	/// </summary>
	/// <value>The price.</value>
	public string price;

	/// <summary>
	/// Gets or sets the formatted price.
	/// </summary>
	/// <value>The formatted price.</value>
	public string formattedPrice;

	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="GameEngineInAppPurchaseProduct"/> is
	/// consumable.
	/// </summary>
	/// <value><c>true</c> if is consumable; otherwise, <c>false</c>.</value>
	public bool isConsumable;

	/// <summary>
	/// Gets or sets the currency code.
	/// </summary>
	/// <value>The currency code.</value>
	public string currencyCode;

	/// <summary>
	/// Gets or sets the price decimal.
	/// </summary>
	/// <value>The price decimal.</value>
	public decimal priceDecimal;
}
