/*
 * Shrinks this RectTransform vertically so it leaves room for an ad banner. Start subscribes to
 * the banner and screen change events and applies the layout once. OnDestroy unsubscribes from
 * both.
 */
using UnityEngine;

public class GameEngineBannerAffectedArea : MonoBehaviour
{
    private void Start()
    {
        GameEngineAds.OnAdBannerChanged += OnBannerChanged;
        GameEngine.screenPropertiesChanged += OnBannerChanged;
        OnBannerChanged();
    }

    public float x = 0, y = 0;
    public void OnBannerChanged()
    {
        float bannerHeight = 0;

        RectTransform rectTransform = GetComponent<RectTransform>();

        Rect bannerDimensionsUI;
        if (GameEngineAds.Instance.GetCurrentBannerDimensions(out bannerDimensionsUI))
        {
            // Scales the banner height from screen pixels into this rect's units; for example, a
            // rect 1000 tall on a 2000-pixel screen turns a 100-pixel banner into 50.
            bannerHeight = (rectTransform.rect.height / Screen.height) * bannerDimensionsUI.height;
        }

        // When there are no banner dimensions, both vertical offsets are cleared.
        if (bannerHeight == 0)
        {
            rectTransform.offsetMin = new Vector2(rectTransform.offsetMin.x, 0);
            rectTransform.offsetMax = new Vector2(rectTransform.offsetMax.x, 0);
        }
        else if (!GameEngineAds.Instance.bannerOnTop)
        {
            // A bottom banner raises the lower edge, and a top banner lowers the upper edge; the other edge goes back to zero.
            rectTransform.offsetMin = new Vector2(rectTransform.offsetMin.x, bannerHeight);
            rectTransform.offsetMax = new Vector2(rectTransform.offsetMax.x, 0);
        } 
        else
        {
            rectTransform.offsetMin = new Vector2(rectTransform.offsetMin.x, 0);
            rectTransform.offsetMax = new Vector2(rectTransform.offsetMax.x, -bannerHeight);
        }  
    }

    public void OnDestroy()
    {
        // The events are static, so without this they would keep calling into a destroyed
        // component.
        GameEngineAds.OnAdBannerChanged -= OnBannerChanged;
        GameEngine.screenPropertiesChanged -= OnBannerChanged;
    }
}
