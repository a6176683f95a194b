using UnityEngine;

public class GameEngineBannerCanvas : MonoBehaviour {

    public float updateTime = 0.0f;
	// Update is called once per frame
	void Update () {
        updateTime -= Time.deltaTime;
        // Re-sorts at most every 0.1 seconds, not every frame; it starts at zero, so the first
        // frame re-sorts.
        if (updateTime < 0)
        {
            updateTime = 0.1f;
            // Being the last sibling draws this canvas above its siblings.
            transform.SetAsLastSibling();
        }
    }
}
