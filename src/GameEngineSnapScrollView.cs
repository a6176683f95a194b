using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A scroll view that snaps to pages: the active children of content. While it is selected, UIScrollLeft
/// and UIScrollRight turn one page.
/// </summary>
public class GameEngineSnapScrollView : GameEngineScrollView {
	public delegate void PageChangeDelegate(int index, Transform page);
	// raised at once by ScrollTo, with a null page when there is none
	public event PageChangeDelegate onPageChange;

	// pages per second of a slow scroll
	public float scrollSpeed = 4f;

	private List<Transform> pages = new List<Transform>();
	private int page;

	/// <summary>
	/// Reads the pages again after content's children changed; the page stays in range.
	/// </summary>
	public void RebuildContent() {
		pages.Clear();
		foreach (Transform child in content) {
			if (child.gameObject.activeSelf) {
				pages.Add(child);
			}
		}
		page = Mathf.Clamp(page, 0, Mathf.Max(pages.Count - 1, 0));
	}

	/// <summary>
	/// Selects page index (clamped); fast jumps there, else the view scrolls there.
	/// </summary>
	public void ScrollTo(int index, bool fast) {
		Select(index, fast);
		if (onPageChange != null) {
			onPageChange(page, pages.Count > 0 ? pages[page] : null);
		}
	}

	public void ScrollToNode(Transform node, bool fast) {
		ScrollTo(PageOf(node), fast);
	}

	/// <summary>
	/// Brings the page holding node into view; with notify it is announced as ScrollTo does.
	/// </summary>
	public void EnsureVisible(Transform node, bool fast, bool notify) {
		if (notify) {
			ScrollTo(PageOf(node), fast);
		} else {
			Select(PageOf(node), fast);
		}
	}

	private int PageOf(Transform node) {
		while (node != null && node.parent != content) {
			node = node.parent;
		}
		return pages.IndexOf(node);
	}

	private void Select(int index, bool fast) {
		page = Mathf.Clamp(index, 0, Mathf.Max(pages.Count - 1, 0));
		if (fast) {
			horizontalNormalizedPosition = TargetPosition();
		}
	}

	private float TargetPosition() {
		return pages.Count > 1 ? (float)page / (pages.Count - 1) : 0f;
	}

	void Update() {
		GameEngineInput input = GameEngineSingleton<GameEngineInput>.Instance;
		if (input.IsObjectSelected(gameObject)) {
			if (input.GetButtonDown("UIScrollLeft")) {
				ScrollTo(page - 1, false);
			} else if (input.GetButtonDown("UIScrollRight")) {
				ScrollTo(page + 1, false);
			}
		}
		horizontalNormalizedPosition = Mathf.MoveTowards(horizontalNormalizedPosition, TargetPosition(), Time.unscaledDeltaTime * scrollSpeed / Mathf.Max(pages.Count - 1, 1));
	}
}
