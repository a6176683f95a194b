using UnityEngine;

public static class GameEngineMisc
{
	/// <summary>
	/// Removes every child of parent. With the defaults the children are gone from parent when this returns.
	/// </summary>
	public static void DestroyChildGameObjects(Transform parent, bool immediate = true, bool deactivate = true, bool detach = true)
	{
		for (int i = parent.childCount - 1; i >= 0; i--)
		{
			GameObject child = parent.GetChild(i).gameObject;
			if (deactivate)
			{
				child.SetActive(false);
			}
			if (detach)
			{
				child.transform.SetParent(null, false);
			}
			if (immediate)
			{
				Object.DestroyImmediate(child);
			}
			else
			{
				Object.Destroy(child);
			}
		}
	}
}
