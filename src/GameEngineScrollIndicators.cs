using System;
using UnityEngine;
using UnityEngine.UI;

public class GameEngineScrollIndicators : MonoBehaviour
{
	private int maxSize;
	public Color colorSelected;
	public Color colorNotSelected;

	public void Awake()
	{
		maxSize = transform.childCount;
	}

	public void SetPage(int page, int count)
	{
		int num = 0;
		int num2 = count - transform.childCount;
		if (num2 > 0)
		{
			// Dots are cloned from the first child, so at least one child must already exist. For
			// example, count 5 with 3 children adds 2 clones.
			Transform child = transform.GetChild(0);
			while (num2 > 0)
			{
				// This local shadows the component's transform, so the parent is taken from
				// base.transform.
				Transform transform = UnityEngine.Object.Instantiate(child);
				transform.SetParent(base.transform, false);
				transform.localScale = child.localScale;
				num2--;
			}
		}

		foreach (Transform item in transform)
		{
			// A single page hides every dot, and dots past count are hidden rather than destroyed.
			if (count > num && count > 1)
			{
				item.gameObject.SetActive(true);
				Image component = item.GetComponent<Image>();
				component.color = ((page != num) ? colorNotSelected : colorSelected);
			}
			else
			{
				item.gameObject.SetActive(false);
			}
			num++;
		}
	}
}
