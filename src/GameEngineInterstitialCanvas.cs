/*
 * Shows a debug interstitial overlay. Awake remembers the selected object, mutes audio, stamps the
 * ad time, notifies the ads singleton and makes the current menu non-interactive. OnClick reverses
 * those steps and destroys the overlay, so it relies on Awake having run on the same instance.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GameEngineInterstitialCanvas : MonoBehaviour {

    private GameObject lastSelectedGameObject;
    private bool wasInteractable;

    public void Awake() {
        // Saved before the overlay takes over, so OnClick can hand focus back to the same object.
        lastSelectedGameObject = GameEngineInput.Instance.selectedGameObject;

        Debug.Log("GameEngineInterstitialCanvas: Show debug interstitial");

        GameEngineAds.Instance.lastInterstitialAd = DateTime.Now;
        AudioListener.volume = 0;
        GameEngineAds.Instance.WillShowInterstitial();
        wasInteractable = GameEngineMenuManager.globalMenuManager().CurrentMenu.GetComponent<CanvasGroup>().interactable;
        GameEngineMenuManager.globalMenuManager().CurrentMenu.GetComponent<CanvasGroup>().interactable = false;
    }

    public void OnClick() {
        GameEngineInput.Instance.selectedGameObject = lastSelectedGameObject;

        if(GameEngineMenuManager.globalMenuManager() != null && GameEngineMenuManager.globalMenuManager().CurrentMenu != null && GameEngineMenuManager.globalMenuManager().CurrentMenu.GetComponent<CanvasGroup>() != null) {
            GameEngineMenuManager.globalMenuManager().CurrentMenu.GetComponent<CanvasGroup>().interactable = true;
        }

        AudioListener.volume = 1;
        // The ad time is stamped again on dismissal, so it records when the overlay closed.
        GameEngineAds.Instance.lastInterstitialAd = DateTime.Now;
        GameEngineAds.Instance.WillHideInterstitial();
        Destroy(gameObject);
    }
}
