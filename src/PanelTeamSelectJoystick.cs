/*
 * Lets a selected panel cycle seasons with the scroll buttons. It forwards -1 for scroll-left or
 * +1 for scroll-right to the quick-game menu's left or right season selector, depending on the
 * left flag.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PanelTeamSelectJoystick : MonoBehaviour {

    public MenuGameModeQuickGame menuGameModeQuickGameMode;
    public bool left;

    void Update()
    {
        // Does nothing this frame unless the input system reports this object as selected.
        if (!GameEngineSingleton<GameEngineInput>.Instance.IsObjectSelected(gameObject, false))
        {
            return;
        }

        if (GameEngineSingleton<GameEngineInput>.Instance.GetButtonDown("UIScrollLeft", -1))
        {
            if (left == true)
            {
                menuGameModeQuickGameMode.SelectSeasonLeft(-1);
            }
            else 
            {
                menuGameModeQuickGameMode.SelectSeasonRight(-1);
            }
        }
        // Both checks run, so pressing both buttons in one frame applies -1 and then +1.
        if (GameEngineSingleton<GameEngineInput>.Instance.GetButtonDown("UIScrollRight", -1))
        {
            if (left == true)
            {
                menuGameModeQuickGameMode.SelectSeasonLeft(1);
            }
            else
            {
                menuGameModeQuickGameMode.SelectSeasonRight(1);
            }
        }
    }
}
