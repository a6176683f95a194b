/*
 * Pause and end-of-match screen for a running Game. Opening it fills the per-team stat labels and
 * pauses the game unless HideResumeButtonAndDontPause was called first; closing it unpauses. When
 * the resume button is hidden, the opening counts as game over: it reports success to the SDK and
 * focuses the back button. Leaving to the menu saves party and tutorial progress, submits season
 * progress, removes Game's delegates and loads the Menu scene one frame later.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MenuPause : Menu
{
	private Game game;
	
	private Text[] stats;
	public Button buttonResume;
	public Button buttonBack;
	public Button buttonShowControls;
	
	// UI components
	public Text[] points;
	public Text[] fieldgoals;
	public Text[] pointers3;
	public Text[] dunks;
	public Text[] rebounds;
	public Text[] steals;
	public Text[] blocks;
	public Text[] fouls;
	public Text[] possession;
	public Image imageLogoTeamLeft;
	public Image imageLogoTeamRight;

	/// <summary>
	/// Set only by HideResumeButtonAndDontPause; OnMenuOpen passes its negation to Game.SetPause.
	/// </summary>
	private bool dontPause = false;
	
	public override void Start()
	{
		base.Start();
		
		game = GameObject.Find("Game").GetComponent<Game>();
		imageLogoTeamLeft.sprite = GameEngineSingleton<PlayerProfile>.Instance.selectedTeam1.logo;
		imageLogoTeamRight.sprite = GameEngineSingleton<PlayerProfile>.Instance.selectedTeam2.logo;
	}
	
	public override void OnMenuOpen()
	{
		base.OnMenuOpen();
		
		UpdateControls();
		
		// Possession is each team's share of the combined stat_ball, rounded by adding 0.5 before
		// truncating: 30 and 70 give 30.5 and 70.5, shown as 30% and 70%. A zero total shows 0%
		// for both teams.
		float stat_ball_sum = game.stat_ball[(int)Game.Team.Left] + game.stat_ball[(int)Game.Team.Right];
		for(int team = (int)Game.Team.Left; team <= (int)Game.Team.Right; team++)
		{
			// The label arrays are indexed one below the team value used on game's stat arrays.
			points[team-1].text = "" + game.stat_score[team];
			fieldgoals[team-1].text = "" + game.stat_fieldgoals[team];
			pointers3[team-1].text = "" + game.stat_3points[team];
			dunks[team-1].text = "" + game.stat_dunk[team];
			rebounds[team-1].text = "" + game.stat_rebound[team];
			steals[team-1].text = "" + game.stat_steal[team];
			blocks[team-1].text = "" + game.stat_block[team];
			fouls[team-1].text = "" + game.stat_foul[team];
			
			if(stat_ball_sum > 0)
			{
				float stat_player = game.stat_ball[team];
				float fstat = stat_player / stat_ball_sum * 100f + 0.5f;
				possession[team-1].text = "" + (int)fstat + "%";
			}
			else
			{
				possession[team-1].text = "0%";
			}
		}
		
		Game.SetPause(!dontPause);
		
		if(!buttonResume.gameObject.activeSelf)
		{
			SingleData<UnityCallSDK>.Instance.GameSucces(); //Game Over Success
			GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = buttonBack.gameObject;
		}
	}
	
	public void OnBackToMenuClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click(true);
		
		Game.SetPause(false);
		
		PlayerProfile profile = GameEngineSingleton<PlayerProfile>.Instance;

		// Only when endMatch is 0 in party mode are 50 added to both goalsOther counters and the
		// profile saved.
		if(game.endMatch == 0 && profile.selectedGameModeDefinition.partyMode)
		{
			profile.partyPlayer.goalsOtherRound += 50;
			
			profile.partyPlayer.goalsOtherTotal += 50;
			
			GameEngineSingleton<GameEngineStorage>.Instance.Save();
		}
		
		Debug.Log("instance.selectedGameModeDefinition.name = " + profile.selectedGameModeDefinition.name);
		
		// end tutorial game
		if(PlayerPrefs.GetInt("Tutorial") == 0 && profile.selectedGameModeDefinition.name == "GameModeTutorial")
		{
			PlayerPrefs.SetInt("Tutorial", 1);
		}
		
		GameEngineSingleton<SeasonManager>.Instance.saveProgress(GameEngineSingleton<PlayerProfile>.Instance.selectedGameModeDefinition);
		GameEngineSingleton<SeasonManager>.Instance.submitGameProgress();

		// clear delegates
		game.RemoveDelegates();
		
		// return to menu
		StartCoroutine (LoadMenu ());

		// The banner swap still runs on this click, because LoadMenu yields one frame before
		// changing the scene.
		if(UnityCallSDK.timeDone)
		{
			SingleData<UnityCallSDK>.Instance.CloseBanner();
			SingleData<UnityCallSDK>.Instance.banner = "104";
			SingleData<UnityCallSDK>.Instance.OpenBanner();
		}
	}
	private IEnumerator LoadMenu()
	{
		// The one-frame wait lets the rest of OnBackToMenuClicked finish before the scene changes.
		// timeScale is reset to 1 because that global value carries over into the Menu scene.
		yield return null;
		Time.timeScale = 1;
		
		SceneManager.LoadScene("Menu");
	}
	
	public override void OnMenuClosed()
	{
		Game.SetPause(false);
		
		base.OnMenuClosed();
	}
	
	public void OnControlsClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click();
		
		// ShowControls defaults to hasTouch when it is not yet stored, so the first press on a
		// touch device stores false.
		GameEngineSingleton<GameEngineStorage>.Instance.plist.setBool("ShowControls", !GameEngineSingleton<GameEngineStorage>.Instance.plist.getBool("ShowControls", GameEngineSingleton<GameEngineInput>.Instance.hasTouch));
		GameEngineSingleton<GameEngineStorage>.Instance.Save();
		
		UpdateControls();
	}
	
	public void HideResumeButtonAndDontPause()
	{
		buttonResume.gameObject.SetActive(false);
		buttonShowControls.gameObject.SetActive(false);
		dontPause = true;
	}
	
	public void UpdateControls()
	{
		// Without touch input the controls button is hidden; nothing here shows it again when
		// touch is present.
		if(!GameEngineSingleton<GameEngineInput>.Instance.hasTouch)
		{
			buttonShowControls.gameObject.SetActive(false);
		}
		
		if(GameEngineSingleton<GameEngineStorage>.Instance.plist.getBool("ShowControls", GameEngineSingleton<GameEngineInput>.Instance.hasTouch))
		{
			buttonShowControls.GetComponentInChildren<Text>(true).text = "隐藏控制";
		}
		else
		{
			buttonShowControls.GetComponentInChildren<Text>(true).text = "显示控制";
		}
		
		game.joypad.UpdateControls();
	}
}
