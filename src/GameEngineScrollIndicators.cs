/*
 * Shows page-indicator dots as this object's children: SetPage clones the first child until there
 * are count dots, then colours the dot at index page as selected and the others as not selected.
 */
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
		int index = 0;
		int missingDots = count - transform.childCount;
		if (missingDots > 0)
		{
			Transform child = transform.GetChild(0);
			while (missingDots > 0)
			{
				Transform dot = UnityEngine.Object.Instantiate(child);
				dot.SetParent(transform, false);
				dot.localScale = child.localScale;
				missingDots--;
			}
		}

		foreach (Transform item in transform)
		{
			// Only the first count dots show, and none when count is 1 or less; for example, count
			// 3 with 5 children shows dots 0–2 and hides 3–4.
			if (count > index && count > 1)
			{
				item.gameObject.SetActive(true);
				Image image = item.GetComponent<Image>();
				image.color = ((page != index) ? colorNotSelected : colorSelected);
			}
			else
			{
				item.gameObject.SetActive(false);
			}
			index++;
		}
	}
}
