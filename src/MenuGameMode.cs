/*
 * Runs the game-mode selection menu. Opening it clears the profile's return-to-menu target and
 * starts the standard background clip only if a different clip is set, so the track is not
 * restarted. It then forwards OnMenuOpen to each game-mode button and, when the tutorial state is
 * GameModeTut, advances it to GameplayTut and shows a five-second dialog. Back returns to the main
 * menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuGameMode : Menu 
{
	public MenuGameModeSeason menuGameModeSeason;

    public Transform panelGameModes;
    public GameModeNode prefabGameModeNode;

    public Text labelNoVideo;

    public Menu menuMain;
    MenuManager menuManager;

    float timeBeforeHideNoVideo;

    bool purchaseInProgress;

    public AudioClip audioClipStandard;

    public MenuButtonGameMode[] menuButtonGameModes;

    public override void Awake()
    {
        base.Awake();
        this.menuManager = GameObject.Find("MenuManager").GetComponent<MenuManager>();
    }

    public override void OnMenuOpen()
    {
        base.OnMenuOpen();

        GameEngineSingleton<PlayerProfile>.Instance.returnToMenuAfterGame = null;

        // standard background music
        if (GameEngineSingleton<GameEngineAudio>.Instance.audioSourceBackground.clip != this.audioClipStandard)
        {
            GameEngineSingleton<GameEngineAudio>.Instance.audioSourceBackground.clip = this.audioClipStandard;
            GameEngineSingleton<GameEngineAudio>.Instance.audioSourceBackground.Play();
        } 

        foreach (MenuButtonGameMode mbgm in this.menuButtonGameModes)
        {
            mbgm.OnMenuOpen();
        }

		// The tutorial state is advanced before the dialog is shown, so the dialog appears only
		// once per state.
		if(PlayerPrefs.GetInt("Tutorial") == (int)TutorialState.GameModeTut)
		{
			PlayerPrefs.SetInt("Tutorial",(int)TutorialState.GameplayTut);
			DialogMgr._Instance.ShowDialog("进入奖励界面解锁更多模式",5.0f);
		}
            
    }        

    public void OnBackClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        this.menuManager.ShowMenu(this.menuMain, true);
    }

    public void OnOptionsClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
    }
}
