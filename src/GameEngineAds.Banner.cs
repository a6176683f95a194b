using UnityEngine;

public partial class GameEngineAds
{
	/// <summary>
	/// This build has no ad network, so no banner is ever shown: the rect is empty and the result false.
	/// </summary>
	public bool GetCurrentBannerDimensions(out Rect rect)
	{
		rect = new Rect(0f, 0f, 0f, 0f);
		return false;
	}
}
