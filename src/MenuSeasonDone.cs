/*
 * Season-end screen. On opening it asks SeasonManager whether the selected mode's season is
 * finished and, for a top-three rank, shows the season name, trophy and placement text. An EM
 * season also needs qualification for the KO phase. rank keeps the result for OnShareClicked,
 * which builds a share text from it and the profile level. A crowd clip plays on every opening,
 * and the share button is hidden when the build has no sharing support.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuSeasonDone : Menu
{
	public Hud hud;
	
	public Text labelSeason;
	public Text labelCongratulations;
	public Text labelText;
	
	public RawImage imageTrophyBig;
	public Image imageTrophySmall;
	
	public Sprite spriteTrophyGold;
	public Sprite spriteTrophySilver;
	public Sprite spriteTrophyBronze;
	
	public AudioClip audioClipCrowd;
	public AudioSource audioSource;
	
	public Button buttonShare;

	private int rank = 0;
	
	public override void OnMenuOpen()
	{
		// get audio source
		audioSource = GetComponent<AudioSource>();
		
		base.OnMenuOpen();

		// rank restarts at 0 on each opening. An unfinished season, a rank outside 1 to 3 or a
		// failed EM check therefore makes OnShareClicked do nothing.
		rank = 0;
		if(GameEngineSingleton<SeasonManager>.Instance.isSeasonFinished(GameEngineSingleton<PlayerProfile>.Instance.selectedGameModeDefinition.seasonDefinition))
		{
			rank = GameEngineSingleton<SeasonManager>.Instance.getSeasonLastFinishingRank(
				GameEngineSingleton<PlayerProfile>.Instance.selectedGameModeDefinition.seasonDefinition);
			
			if(rank >= 1 && rank <= 3)
			{
				// if season is em season then must be qualified for ko phase
				if(GameEngineSingleton<PlayerProfile>.Instance.selectedGameModeDefinition.seasonDefinition.isEM == false ||
				   GameEngineSingleton<SeasonManager>.Instance.qualifiedForKOphase(GameEngineSingleton<PlayerProfile>.Instance.selectedGameModeDefinition.seasonDefinition))
				{
					labelSeason.text = GameEngineSingleton<PlayerProfile>.Instance.selectedGameModeDefinition.seasonDefinition.seasonName;
					imageTrophyBig.texture = GameEngineSingleton<PlayerProfile>.Instance.selectedGameModeDefinition.seasonDefinition.trophyTexture;
					switch(rank)
					{
					case 1:
						labelCongratulations.text = "CONGRATULATIONS!";
						labelText.text = "YOU ARE THE WINNER";
						imageTrophySmall.sprite = spriteTrophyGold;

						// reward
						GameEngineSingleton<RewardManager>.Instance.AccountForReward(RewardConditionType.SeasonsWon);
						break;
					case 2:
						labelCongratulations.text = "CONGRATULATIONS!";
						labelText.text = "YOU WON THE SECOND PLACE";
						imageTrophySmall.sprite = spriteTrophySilver;
						break;
					case 3:
						labelCongratulations.text = "CONGRATULATIONS!";
						labelText.text = "YOU WON THE THIRD PLACE";
						imageTrophySmall.sprite = spriteTrophyBronze;
						break;
					}
				}
				else
				{
					rank = 0;
				}
			}
		}

		// play sound
		AudioSource.PlayClipAtPoint(audioClipCrowd, Vector3.zero);

		if(!GameEngine.buildConfiguration.isShareSupported)
		{
			// This class only hides the share button; nothing here shows it again.
			buttonShare.gameObject.SetActive(false);
		}
	}
	
	public void OnBackClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click();
		
		hud.HideSeasonDoneMenu();
	}
	
	public void OnShareClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click();
		
		// Sharing checks the same 1-to-3 range; a rank that failed the EM qualification check
		// above was cleared there.
		if(rank >= 1 && rank <= 3)
		{
			string shareText = string.Empty;
			
			switch(rank)
			{
			case 1:
				shareText = "I just won the " + GameEngineSingleton<PlayerProfile>.Instance.selectedGameModeDefinition.seasonDefinition.seasonName;
				break;
			case 2:
				shareText = "I just got the second place in " + GameEngineSingleton<PlayerProfile>.Instance.selectedGameModeDefinition.seasonDefinition.seasonName;
				break;
			case 3:
				shareText = "I just got the third place in " + GameEngineSingleton<PlayerProfile>.Instance.selectedGameModeDefinition.seasonDefinition.seasonName;
				break;
			}
			
			// Levels 0 to 3 append easy, normal, hard or pro; any other level leaves the text
			// without a difficulty.
			if(GameEngineSingleton<PlayerProfile>.Instance.level == 0)
			{
				shareText += " at difficulty easy!";
			}
			else if(GameEngineSingleton<PlayerProfile>.Instance.level == 1)
			{
				shareText += " at difficulty normal!";
			}
			else if(GameEngineSingleton<PlayerProfile>.Instance.level == 2)
			{
				shareText += " at difficulty hard!";
			}
			else if(GameEngineSingleton<PlayerProfile>.Instance.level == 3)
			{
				shareText += " at difficulty pro!";
			}
			
			// The season's trophy texture is shared together with a fixed title and the built
			// text.
			GameEngineSingleton<GameEngineSharing>.Instance.ShareTexture2D("Stickman Basketball", shareText,
				GameEngineSingleton<PlayerProfile>.Instance.selectedGameModeDefinition.seasonDefinition.trophyTexture);
		}
	}
}
