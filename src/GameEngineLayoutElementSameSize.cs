/*
 * Copies its own RectTransform width into a LayoutElement's min and preferred width, also in edit
 * mode. The copy runs on enable and whenever the rect's size changes. Only the horizontal case is
 * applied.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[ExecuteInEditMode]
public class GameEngineLayoutElementSameSize : UIBehaviour {

    public LayoutElement layoutElement;
    public bool fitHorizontal;
    public bool fitVertical;

    [System.NonSerialized] private RectTransform m_Rect;
    /// <summary>
    /// Looks up the RectTransform on first access and caches it.
    /// </summary>
    private RectTransform rectTransform {
        get {
            if(m_Rect == null) {
                m_Rect = GetComponent<RectTransform>();
            }
            return m_Rect;
        }
    }

    public virtual void RebuildLayout() {
        if(fitHorizontal) {
            // Example: a rect 240 wide sets both minWidth and preferredWidth to 240.
            layoutElement.minWidth = rectTransform.rect.width;
            layoutElement.preferredWidth = rectTransform.rect.width;
        }
    }

    public virtual void SetLayoutVertical() {
    }

    protected override void OnEnable() {
        base.OnEnable();
        RebuildLayout();
    }

    protected override void OnDisable() {
        base.OnDisable();
    }

    protected override void OnRectTransformDimensionsChange() {
        RebuildLayout();
    }
}
