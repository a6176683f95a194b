/*
 * Looks up in-app products in the build configuration's list and replays restored purchases. Each
 * identifier the app store reports as owned is raised through productPurchasedEvent, the same
 * event that new purchases use.
 */
using System;

public class GameEngineInAppPurchase : GameEngineSingleton<GameEngineInAppPurchase>
{
	// raised with the product identifier of each product bought or restored
	public static event Action<string> productPurchasedEvent;

	public int GetProductIndex(string productIdentifier)
	{
		GameEngineInAppProductDefinition[] products = GameEngine.buildConfiguration.inAppProducts;
		// A linear scan in list order, so with duplicate identifiers the first index wins; an
		// unknown identifier gives -1.
		for (int i = 0; i < products.Length; i++)
		{
			if (products[i].identifier == productIdentifier)
			{
				return i;
			}
		}
		return -1;
	}

	public void RestorePurchases()
	{
		string[] owned = AppStore.RestorePurchases();
		// The event is raised once per returned identifier, duplicates included; with no
		// subscribers the loop does nothing.
		foreach (string productIdentifier in owned)
		{
			if (productPurchasedEvent != null)
			{
				productPurchasedEvent(productIdentifier);
			}
		}
	}
}
