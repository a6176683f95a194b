/*
 * Fires a UnityEvent when any of its listed input buttons is pressed, polled every frame from
 * Update. Awake caches the parent menu, its CanvasGroup and the MenuManager. Check then applies
 * the selection, interactability and top-level filters before reading input. On builds without
 * keyboard support, a "UICancel" entry also lets the Escape key fire the event, which is how Unity
 * reports the Android back key.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GameEngineKeyHandler : MonoBehaviour {

    public bool clickSound;
    public string[] keys;
    public UnityEvent onKeyDown;

    public bool onlyIfSelected = true;
    public bool onlyIfMenuIsInteractable = true;
    public bool onlyIfMenuIsTopLevel = true;

    private GameEngineMenu menu;
    private CanvasGroup menuCanvasGroup;
    private GameEngineMenuManager menuManager;
    private bool checkAndroidBackKey;

    void Awake() {
        menuManager = GameObject.Find("MenuManager").GetComponent<GameEngineMenuManager>();
        menu = GetComponentInParent<GameEngineMenu>();
        if(menu != null) {
            menuCanvasGroup = menu.GetComponent<CanvasGroup>();
        }
        // Any number of "UICancel" entries still set only the one flag.
        if(!GameEngine.buildConfiguration.keyboardSupported) {
            foreach(string key in keys) {
                if(key == "UICancel") {
                    checkAndroidBackKey = true;
                }
            }
        }
    }

    private void Check() {

        if(onlyIfSelected && !GameEngineInput.Instance.IsObjectSelected(gameObject)) {
            return;
        }

        if(onlyIfMenuIsInteractable || onlyIfMenuIsTopLevel) {
            if(menuCanvasGroup != null && menuCanvasGroup.interactable == false) {
                return;
            }
        }

        if(onlyIfMenuIsTopLevel) {
            // Because && binds tighter than ||, an open newsfeed blocks input even when there is
            // no parent menu.
            if(menu != null && menuManager.CurrentMenu != menu || GameEngineNewsfeed.Instance.isShowing) {
                return;
            }
        }

        if(onlyIfMenuIsInteractable && menu && menu.menuPopedInThisFrame) {
            return;
        }

        bool didInput = false;

        // Each matching key invokes the event, so two listed keys pressed in the same frame fire
        // it twice.
        foreach(string key in keys) {
            if(GameEngineInput.Instance.GetButtonDown(key)) {
                didInput = true;
                    onKeyDown.Invoke();
                    if(clickSound) {
                        GameEngineAudio.Instance.Click();
                    }
            }
        }
        // Escape is only a fallback and is skipped when a listed button already fired this frame.
        if(!didInput && checkAndroidBackKey && Input.GetKeyDown(KeyCode.Escape)) {
            onKeyDown.Invoke();
            if(clickSound) {
                GameEngineAudio.Instance.Click();
            }
        }
    }

    private void Update() {
        Check();
    }
}
