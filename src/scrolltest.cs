/*
 * Test harness that fills a snapping scroll view with a random number of team panels and shows a
 * running count of page changes beside the current page's label. Awake fills the content before
 * subscribing to the view's page-change event, and the two public scroll methods only forward to
 * ScrollTo with different second arguments.
 */
using UnityEngine;
using UnityEngine.UI;

public class scrolltest : MonoBehaviour
{
    public PanelTeamNode prefabTeamNode;
    public GameEngineSnapScrollView scrollViewSnap;
    public RectTransform content;
    public Text labelActivePage;
    public int pageChangeCount;

    public void Awake()
    {
        // Filling before subscribing means any page change raised by the initial ScrollTo(0) is
        // not counted.
        FillRandom();

        this.scrollViewSnap.onPageChange += this.OnPageChanged;
    }

    public void Fill(int count)
    {
        // Clearing first makes repeated fills replace the panels rather than append to them.
        GameEngineMisc.DestroyChildGameObjects(content, true, true, true);

        for (int i = 0; i < count; i++)
        {
            PanelTeamNode instancePanelTeamNode = Instantiate(prefabTeamNode.gameObject).GetComponent<PanelTeamNode>();
            // With count 3 the labels read "Count 1/3" through "Count 3/3".
            instancePanelTeamNode.labelTeamName.text = "Count " + (i + 1) + "/" + count;
            instancePanelTeamNode.transform.SetParent(content, false);
        }
    }

    public void FillRandom()
    {
        // The int overload of Random.Range excludes the maximum, giving 0 to 16 panels.
        Fill(Random.Range(0, 17));
        this.scrollViewSnap.RebuildContent();
        this.scrollViewSnap.ScrollTo(0, false);
    }

    public void ScrollToPage(int index)
    {
        this.scrollViewSnap.ScrollTo(index, true);
    }

    public void ScrollToPageSlow(int index)
    {
        this.scrollViewSnap.ScrollTo(index, false);
    }

    public void OnPageChanged(int index, Transform transform)
    {
        this.pageChangeCount++;
        // Expects the reported transform to carry a PanelTeamNode.
        this.labelActivePage.text = string.Empty + this.pageChangeCount + ": " + transform.GetComponent<PanelTeamNode>().labelTeamName.text;
    }
}
