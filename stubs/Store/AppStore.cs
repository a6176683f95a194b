// Stand-in for the device's app store (billing) behind GameEngineInAppPurchase. It owns nothing:
// a product counts as bought only after a test's own call to MarkOwned.
using System.Collections.Generic;

public static class AppStore
{
	private static readonly List<string> owned = new List<string>();

	public static void MarkOwned(string productIdentifier)
	{
		if (!owned.Contains(productIdentifier))
		{
			owned.Add(productIdentifier);
		}
	}

	// the products the store account owns, as a restore finds them
	public static string[] RestorePurchases()
	{
		return owned.ToArray();
	}

	public static void Reset()
	{
		owned.Clear();
	}
}
