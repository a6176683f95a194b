/*
 * Moves from the main menu into the Game scene. StartGame hides the calling menu and shows the
 * loading canvas. It then hands a callback to the SDK's Loading call, and that callback frees
 * unused assets and runs LoadLevel.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class MenuManagerMainScene : MenuManager
{
	public GameObject canvasLoading;
	public RewardItem rewardItemQuickgame;
	public Menu menuReward;
	private AsyncOperation async;
	
	public override void Awake()
	{
		base.Awake();
		
		if(canvasLoading != null)
		{
			canvasLoading.gameObject.SetActive(false);
		}
	}

public void StartGame(GameEngineMenu caller)
{
    caller.OnMenuClose();   // Close button menu and its audio listener
    caller.gameObject.SetActive(false); // Close caller, e.g. button menu
    if (canvasLoading != null)
    {
        canvasLoading.gameObject.SetActive(true);   // Open loading menu
    }
    SingleData<UnityCallSDK>.Instance.Loading(delegate
    {
        Resources.UnloadUnusedAssets();
        GC.Collect();
        StartCoroutine(LoadLevel());
    });
}
    private IEnumerator LoadLevel()
    {
    	async = Application.LoadLevelAsync("Game");
    	// With activation held back, Unity stops progress at 0.9 once loading has finished, so the
    	// loop waits for that point and then lets the scene switch.
    	async.allowSceneActivation = false;
    	while (async.progress < 0.9f) {
        	yield return null;
    	}
    	async.allowSceneActivation = true;
    }
	
}
