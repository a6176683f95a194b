/*
 * Drives the season screen of a game mode, where the player picks a season and a team and then
 * follows that season's progress. Page-change events from three snap scroll views (seasons, teams,
 * season info) update the selected season and team. RebuildSeason then switches the visible panels
 * between three states: a season locked behind videos, a running season with its table, bracket
 * and results, and a season not yet started that shows team picking. The chosen season, team and
 * opponents are written into the shared PlayerProfile and SeasonManager singletons.
 * VerifySelection gates the Next button, and OnNextClicked either starts the season or hands over
 * to the game settings menu.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using static Game;
using UnityEngine.EventSystems;

public class MenuGameModeSeason : Menu
{
 	/// <summary>
 	/// Menu shown when the player presses Back.
 	/// </summary>
 	public Menu menuGameModeSelect = null;
	/// <summary>
	/// Not serialized; Awake looks it up by the scene object name "MenuManager", so that object
	/// must exist before this menu wakes.
	/// </summary>
	private MenuManager menuManager = null;
    public Text menuHeaderText = null;
    public PanelSeasonNode prefabSeasonNode = null;
    public PanelTeamNode prefabTeamNode = null;
    /// <summary>
    /// Set from the season scroll view's page-change callback. Most build methods read it without a
    /// null check, so they rely on a season page having been selected first.
    /// </summary>
    [HideInInspector]
    public SeasonDefinition selectedSeason = null;
    /// <summary>
    /// Set either by the team scroll view or by BuildSeasonInfo, which replaces it with the team
    /// stored for a running season.
    /// </summary>
    [HideInInspector]
    public TeamDefinition selectedTeam = null;
    [HideInInspector]
    public PanelSeasonNode selectedSeasonNode = null;
    [HideInInspector]
    public PanelTeamNode selectedTeamNode = null;
    public GameEngineSnapScrollView scrollViewSeasons = null;
    public GameEngineSnapScrollView scrollViewTeams = null;
    public GameEngineSnapScrollView scrollViewSeasonInfo = null;
    public Button buttonNext = null;
    public Text buttonLabelNext = null;
    public Text labelTeamOrStatsBig = null;
    public Text labelTeamOrStatsSmall = null;
    /// <summary>
    /// Menu opened from Next once the selected season is already running.
    /// </summary>
    public Menu menuGameSettings = null;
    public Transform panelTeamSelect = null;
    public Transform panelSeasonInfo = null;
    public Transform panelRoundTable = null;
    public Transform panelSeasonStat = null;
    public Transform panelSeasonOptions = null;
    public Transform panelUnlockByVideo = null;
    public Transform panelKnockOut = null;
    public Transform panelSeasonComplete = null;
    public Text labelSeasonInfoStat = null;
    public Text labelSeasonInfoTeamLeftStat = null;
    public Text labelSeasonInfoTeamRightStat = null;
    public Text labelSeasonInfoTeamLeftName = null;
    public Text labelSeasonInfoTeamRightName = null;
    public Image imageSeasonInfoTeamLeftLogo = null;
    public Image imageSeasonInfoTeamRightLogo = null;
    public Text labelSeasonCompleteResult = null;
    public Image imageSeasonCompleteTrophy = null;
    public Image imageSeasonCompleteTeamLogo = null;
    public Text labelSeasonCompleteTeamName = null;
    public Sprite spriteTrophyGold = null;
    public Sprite spriteTrophySilver = null;
    public Sprite spriteTrophyBronze = null;
    /// <summary>
    /// Arrow sprites for the round table rank column, tinted green (up) or red (down) in
    /// BuildRoundTable.
    /// </summary>
    public Sprite spriteRankUp = null;
    public Sprite spriteRankDown = null;
    public Text labelWatchVideosLeft = null;
    public Transform panelRoundTableContent = null;
    public PanelRoundTableEntry prefabRoundTableEntry = null;
    public Button panelSeasonUnlockByVideoButton = null;
    public Button panelSeasonResetButton = null;
    /// <summary>
    /// Page last reported by the season info scroll view; OnSeasonInfoSubmit compares it with the
    /// unlock and options panels to decide which button to trigger.
    /// </summary>
    public Transform selectedSeasonInfoPanel = null;
    /// <summary>
    /// Optional; BuildKnockout null-checks it before setting the season logo.
    /// </summary>
    public Image panelKnockoutNodeFinalLogo = null;
	public Dialog prefabDialog = null;
	
	/// <summary>
	/// Calls the base Awake first, then subscribes the page-change callbacks. Without these
	/// subscriptions, scrolling never updates the selection.
	/// </summary>
	public override void Awake()
	{
		base.Awake();
		this.menuManager = GameObject.Find("MenuManager").GetComponent<MenuManager>();
        scrollViewSeasons.onPageChange += OnSeasonSelected;
		scrollViewTeams.onPageChange += OnTeamSelected;
        scrollViewSeasonInfo.onPageChange += OnSeasonInfoPanelSelected;
    }
	
	/// <summary>
	/// Rebuilds the season list each time the menu is shown and scrolls to the season last played
	/// in the current game mode, defaulting to page 0.
	/// </summary>
	public override void OnMenuShow()
	{
		int selectedSeasonIndex = 0;
		
		base.OnMenuShow();
        menuHeaderText.text = GameEngineSingleton<PlayerProfile>.Instance.selectedGameModeDefinition.seasonsMenuTitle.ToUpper();
        // Clears the old nodes so that showing the menu again does not duplicate season pages.
        GameEngineMisc.DestroyChildGameObjects(scrollViewSeasons.content, true, true, true);
        List<SeasonDefinition> seasons = GameEngineSingleton<PlayerProfile>.Instance.seasonDefinitions;
        // Sorts the profile's own list in place by ascending sortNo, so the new order persists in
        // PlayerProfile. List.Sort is not stable, so seasons with equal sortNo may swap.
        seasons.Sort(delegate(SeasonDefinition x, SeasonDefinition y)
        {
            return (x.sortNo - y.sortNo);
        });
        int index = 0;
        foreach(SeasonDefinition seasonDefinition in seasons)
        {
            bool createNode = false;
            // A null filter list means every season is shown. Otherwise only seasons whose
            // seasonName appears in the filter get a node.
            if(GameEngineSingleton<PlayerProfile>.Instance.selectedGameModeDefinition.filterSeasons != null)
            {
                foreach(SeasonDefinition filterSeasonDefinition in GameEngineSingleton<PlayerProfile>.Instance.selectedGameModeDefinition.filterSeasons)
                {
                    if(filterSeasonDefinition.seasonName == seasonDefinition.seasonName)
                    {
                        createNode = true;
                        break;
                    }
                }
                
                if(!createNode)
                {
                    continue;
                }
            }
            else
            {
                createNode = true;
            }
            
            PanelSeasonNode node = Instantiate(this.prefabSeasonNode.gameObject).GetComponent<PanelSeasonNode>();
            node.seasonDefinition = seasonDefinition;
            node.transform.SetParent(scrollViewSeasons.content, false);
            // index counts only created nodes, so it matches the page position. Example: with
            // seasons A, B, C and B filtered out, C is page 1, not 2.
            if (seasonDefinition.seasonName == GameEngineSingleton<PlayerProfile>.Instance.GetLastPlayedSeason(GameEngineSingleton<PlayerProfile>.Instance.selectedGameModeDefinition))
            {
                selectedSeasonIndex = index;
            }

            index++;
        }
        // The scroll view must rebuild its pages before ScrollTo can address the new indices.
        // ScrollTo with false presumably skips the animation.
        scrollViewSeasons.RebuildContent();
        scrollViewSeasons.ScrollTo(selectedSeasonIndex, false);

        // Runs even when no page-change event follows, so Next reflects the current selection
        // right away.
        VerifySelection();
	}
	
	/// <summary>
	/// Gives Next the input focus only when it is clickable; otherwise focus stays where the base
	/// menu left it.
	/// </summary>
	public override void OnMenuOpened()
	{
		base.OnMenuOpened();
		if (buttonNext.interactable) {
			GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = buttonNext.gameObject;
		}
	}
	
	/// <summary>
	/// Fills the team scroll view for the selected season, sorted by team name. It is called only
	/// on the not-started path of RebuildSeason.
	/// </summary>
	public void BuildTeamNodes()
	{
		// Clearing happens before the null check, so a missing season leaves an empty team list
		// rather than stale nodes.
		GameEngineMisc.DestroyChildGameObjects(scrollViewTeams.content, true, true, true);
		if(this.selectedSeason == null)
		{
			return;
		}
		 List<TeamDefinition> teams = this.selectedSeason.teams;
        // Sorts the season's own team list in place with a culture-sensitive String.Compare, which
        // also fixes the order used later by anything that reads selectedSeason.teams.
        teams.Sort(delegate(TeamDefinition x, TeamDefinition y)
        {
            return (String.Compare(x.nameTeam, y.nameTeam));
        });

        foreach (TeamDefinition teamDefinition in this.selectedSeason.teams)
        {
            PanelTeamNode node = Instantiate(this.prefabTeamNode.gameObject).GetComponent<PanelTeamNode>();
            node.gameMode = GameEngineSingleton<PlayerProfile>.Instance.selectedGameModeDefinition;
            node.season = this.selectedSeason;
            node.teamDefinition = teamDefinition;
            node.transform.SetParent(scrollViewTeams.content, false);
            node.UpdateWatchVideo(true, false);
            // Each node forwards its watch-video click to OnWatchVideoUnlockTeam, which then acts
            // on selectedTeam rather than on the node that was clicked.
            node.onWatchVideoClicked = OnWatchVideoUnlockTeam;
        }
        scrollViewTeams.RebuildContent();
        scrollViewTeams.ScrollTo(0, false);
	}
	
	/// <summary>
	/// Builds the standings rows from the order SeasonManager returns. In seasons with isEM set,
	/// the list is split into groups of four, each preceded by a header row, and numbering restarts
	/// at 1 in every group.
	/// </summary>
	public void BuildRoundTable()
	{
        GameEngineMisc.DestroyChildGameObjects(panelRoundTableContent, true, true, true);
        // Passed by ref to sortSeasonEM, which may update it. The value is not read afterwards.
        int roundOfCurrentMatch = -1;
        bool EMSeason = selectedSeason.isEM;
        List<TeamDefinition> teamList;
        if (EMSeason)
        {
            teamList = GameEngineSingleton<SeasonManager>.Instance.sortSeasonEM(selectedSeason, selectedTeam, ref roundOfCurrentMatch);
        }
        else
        {
            teamList = GameEngineSingleton<SeasonManager>.Instance.sortSeason(selectedSeason, selectedTeam);
        }
        int seasonRound = GameEngineSingleton<SeasonManager>.Instance.loadSeasonValue(selectedSeason, SeasonManager.StorageKey.SeasonRound);
        // Rank arrows appear only from round 3 on. Before that, every row hides its rank image.
        bool successfullySimuMatchs = (seasonRound > 2);
        int index = 1;
        int modIndex = 0;
        int groupIndex = 1;
        foreach (TeamDefinition teamDefinition in teamList)
        {
            if (EMSeason)
            {
                // modIndex counts team rows only, so a header is inserted before teams 0, 4, 8 and
                // so on. Example: 8 teams give GROUP 1, ranks 1 to 4, GROUP 2, ranks 1 to 4.
                if (modIndex++ % 4 == 0)
                {
                    PanelRoundTableEntry entry = Instantiate(this.prefabRoundTableEntry.gameObject).GetComponent<PanelRoundTableEntry>();
                    // Turns the row prefab into a slim 30-unit header by removing its background,
                    // logo, rank image and all stat texts.
                    entry.GetComponent<Image>().sprite = null;
                    entry.GetComponent<LayoutElement>().minHeight = 30;
                    entry.GetComponent<LayoutElement>().preferredHeight = 30;
                    entry.imageLogo.enabled = false;
                    entry.labelTeam.text = "GROUP " + groupIndex++;
                    entry.labelGames.text = String.Empty;
                    entry.labelWin.text = String.Empty;
                    entry.labelLoss.text = String.Empty;
                    entry.labelWinPercent.text = String.Empty;
                    entry.labelPoints.text = String.Empty;
                    entry.transform.SetParent(panelRoundTableContent, false);
                    entry.imageRank.enabled = false;
                    index = 1;
                }
            }
            PanelRoundTableEntry node = Instantiate(this.prefabRoundTableEntry.gameObject).GetComponent<PanelRoundTableEntry>();
            node.imageLogo.sprite = teamDefinition.logo;
            // Ranks 1 to 9 get two leading spaces so that single- and double-digit numbers line
            // up. Example: "  7. Name" versus "12. Name".
            node.labelTeam.text = (index > 9 ? string.Empty : "  ") + index.ToString() + ". " + teamDefinition.nameTeam;
            index++;
            node.labelGames.text = teamDefinition.games.ToString();
            node.labelWin.text = teamDefinition.won.ToString();
            node.labelLoss.text = teamDefinition.lost.ToString();
            // Win percentage rounded to a whole number, and 0 when no games were played, to avoid
            // dividing by zero. Example: 2 wins in 3 games gives 66.67, shown as "67".
            node.labelWinPercent.text = string.Empty + String.Format("{0:0.}", teamDefinition.games == 0 ? 0 : (float)teamDefinition.won / teamDefinition.games * 100);
            node.labelPoints.text = teamDefinition.points.ToString();
            // A positive rankRelative shows a green up arrow and a negative one a red down arrow;
            // zero clears the sprite.
            if (successfullySimuMatchs && teamDefinition.rankRelative > 0)
            {
                node.imageRank.enabled = true;
                node.imageRank.sprite = spriteRankUp;
                node.imageRank.color = new Color(0, 1, 0, 1);
            }
            else if (successfullySimuMatchs && teamDefinition.rankRelative < 0)
            {
                node.imageRank.enabled = true;
                node.imageRank.sprite = spriteRankDown;
                node.imageRank.color = new Color(1, 0, 0, 1);
            }
            else
            {
                node.imageRank.enabled = false;
                node.imageRank.sprite = null;
            }
            node.transform.SetParent(panelRoundTableContent, false);
            // Tints the player's team row. If the same row also matches selectedTeam2, the second
            // tint below overwrites this one.
            if (teamDefinition.nameTeam == GameEngineSingleton<PlayerProfile>.Instance.selectedTeam1.nameTeam)
            {
                node.panelHighlight.gameObject.SetActive(true);
                node.panelHighlight.GetComponent<Image>().color = new Color(200.0f / 255.0f, 200.0f / 255.0f, 88.0f / 255.0f, 0.5f * 0.784313738f);
            }
            // The opponent row is tinted only outside the knockout phase, where the next opponent
            // is a league team.
            if ((GameEngineSingleton<PlayerProfile>.Instance.selectedTeam2 != null) && (teamDefinition.nameTeam == GameEngineSingleton<PlayerProfile>.Instance.selectedTeam2.nameTeam) && !GameEngineSingleton<SeasonManager>.Instance.isKOPhase(selectedSeason, selectedTeam))
            {
                node.panelHighlight.gameObject.SetActive(true);
                node.panelHighlight.GetComponent<Image>().color = new Color(206.0f / 255.0f, 88.0f / 255.0f, 90.0f / 255.0f, 0.5f * 0.784313738f);
            }
        }
    }
	
	/// <summary>
	/// Fills the bracket nodes found by scene name "PanelKnockoutNode.&lt;round&gt;.&lt;index&gt;".
	/// Rounds 0 to 6 hold 4, 2, 1, 1, 1, 2 and 4 nodes, 15 in all.
	/// </summary>
	public void BuildKnockout()
	{
        bool isInKoPhase = GameEngineSingleton<SeasonManager>.Instance.isKOPhase(selectedSeason, GameEngineSingleton<PlayerProfile>.Instance.selectedTeam1);

        TeamDefinition teamDefinitionLeft = null;
        TeamDefinition teamDefinitionRight = null;
        int scoreTeamLeft = 0;
        int scoreTeamRight = 0;
        string scoreString = String.Empty;
        SeasonManager seasonManager = GameEngineSingleton<SeasonManager>.Instance;
        int[] matchupDef = { 4, 2, 1, 1, 1, 2, 4 };
        for (int round = 0; round < 7; round++)
        {
            for (int index = 0; index < matchupDef[round]; index++)
            {
                // GameObject.Find returns only active objects, so nodes that are missing or
                // inactive, such as when the knockout panel is hidden, are skipped silently.
                GameObject knockoutNode = GameObject.Find("PanelKnockoutNode." + round.ToString() + "." + index.ToString());
                if (knockoutNode == null)
                {
                    continue;
                }
                PanelKnockoutNode node = knockoutNode.GetComponent<PanelKnockoutNode>();
                // The teams are reset for each node, but the scores and score string are not.
                // Outside the knockout phase no load happens, so both teams stay null and the node
                // is shown empty.
                teamDefinitionLeft = null;
                teamDefinitionRight = null;
                if (isInKoPhase)
                {
                    seasonManager.loadSeasonKO(selectedSeason, round, index, ref teamDefinitionLeft, ref teamDefinitionRight, ref scoreTeamLeft, ref scoreTeamRight);
                    scoreString = seasonManager.loadSeasonKOscores(selectedSeason, round, index);
                }
                node.logoTeamLeft.enabled = false;
                node.labelTeamLeft.enabled = false;
                node.logoTeamRight.enabled = false;
                node.labelTeamRight.enabled = false;
                if (teamDefinitionLeft != null)
                {
                    node.logoTeamLeft.enabled = true;
                    node.labelTeamLeft.enabled = true;
                    node.logoTeamLeft.sprite = teamDefinitionLeft.logo;
                    node.labelTeamLeft.text = teamDefinitionLeft.nameShort;
                }
                if (teamDefinitionRight != null)
                {
                    node.logoTeamRight.enabled = true;
                    node.labelTeamRight.enabled = true;
                    node.logoTeamRight.sprite = teamDefinitionRight.logo;
                    node.labelTeamRight.text = teamDefinitionRight.nameShort;
                }
                bool nodeDead = false;
                // Three display cases: no teams gives an empty, grey "dead" node; teams with both
                // scores at 0 give fixed upcoming-match text; otherwise the score is shown.
                if ((teamDefinitionLeft == null) && (teamDefinitionRight == null))
                {
                    node.labelScore.text = String.Empty;
                    nodeDead = true;
                }
                else if ((scoreTeamLeft == 0) && (scoreTeamRight == 0))
                {
                    node.labelScore.text = "即将来临...";
                }
                else
                {
                    // In single-game ties the stored score string is shown. In longer series the
                    // series tally "left : right" is shown instead.
                    if (selectedSeason.KoBestof == 1)
                    {
                        node.labelScore.text = string.Empty + scoreString;
                    }
                    else
                    {
                        node.labelScore.text = string.Empty + scoreTeamLeft + " : " + scoreTeamRight;
                    }
                }
                // Coloring priority: a node containing selectedTeam is yellow, then a dead node is
                // translucent grey, then all others are white.
                if ((teamDefinitionLeft == this.selectedTeam) || (teamDefinitionRight == this.selectedTeam))
                {
                    node.GetComponent<Image>().color = new Color(255.0f / 255.0f, 255.0f / 255.0f, 160.0f / 255.0f, 1.00f);
                }
                else if (nodeDead)
                {
                    node.GetComponent<Image>().color = new Color(160.0f / 255.0f, 160.0f / 255.0f, 160.0f / 255.0f, 200.0f / 255.0f);
                }
                else
                {
                    node.GetComponent<Image>().color = new Color(255.0f / 255.0f, 255.0f / 255.0f, 255.0f / 255.0f, 1.00f);
                }
            }
        }
        if (panelKnockoutNodeFinalLogo != null)
        {
            panelKnockoutNodeFinalLogo.sprite = selectedSeason.spriteLogo;
        }
    }
	
	/// <summary>
	/// Resolves the player's team and the next opponent for a running season, then builds the
	/// table, the bracket and the next-match header. It writes selectedTeam1, selectedTeam2 and
	/// homeMatch into PlayerProfile for the game that follows.
	/// </summary>
	public void BuildSeasonInfo()
	{
		bool teamHome = true;
        // Uses the team stored for this season and game mode rather than the team scroll
        // selection, since team picking is hidden while a season runs.
        this.selectedTeam = GameEngineSingleton<PlayerProfile>.Instance.GetTeamByUniqueId(GameEngineSingleton<PlayerProfile>.Instance.GetSeasonTeam(this.selectedSeason, GameEngineSingleton<PlayerProfile>.Instance.selectedGameModeDefinition));
        GameEngineSingleton<PlayerProfile>.Instance.selectedTeam1 = this.selectedTeam;
        GameEngineSingleton<PlayerProfile>.Instance.selectedTeam2 = GameEngineSingleton<SeasonManager>.Instance.getOpponent(this.selectedSeason, this.selectedTeam, ref teamHome);
        // If the season is still open but no opponent is found, simuRound is run once with no
        // second team, Team.NotSet and a 0:0 score, and the opponent is queried again.
        if(!GameEngineSingleton<SeasonManager>.Instance.isSeasonFinished(this.selectedSeason) && GameEngineSingleton<PlayerProfile>.Instance.selectedTeam2 == null)
        {
		    GameEngineSingleton<SeasonManager>.Instance.simuRound(this.selectedSeason, GameEngineSingleton<PlayerProfile>.Instance.selectedTeam1, null, Team.NotSet, 0, 0);
            GameEngineSingleton<PlayerProfile>.Instance.selectedTeam2 = GameEngineSingleton<SeasonManager>.Instance.getOpponent(this.selectedSeason, this.selectedTeam, ref teamHome);
        }
        GameEngineSingleton<PlayerProfile>.Instance.homeMatch = teamHome;
        // Must run after selectedTeam1 and selectedTeam2 are set, because the table highlights
        // rows by those teams.
        BuildRoundTable();
        BuildKnockout();
        // The header reads selectedTeam2.logo without a null check, so this path relies on
        // getOpponent returning a team for any unfinished season.
        if(!GameEngineSingleton<SeasonManager>.Instance.isSeasonFinished(this.selectedSeason))
        {
            imageSeasonInfoTeamLeftLogo.sprite = GameEngineSingleton<PlayerProfile>.Instance.selectedTeam1.logo;
            imageSeasonInfoTeamRightLogo.sprite = GameEngineSingleton<PlayerProfile>.Instance.selectedTeam2.logo;
            labelSeasonInfoTeamLeftName.text = GameEngineSingleton<PlayerProfile>.Instance.selectedTeam1.nameTeam;
            labelSeasonInfoTeamRightName.text = GameEngineSingleton<PlayerProfile>.Instance.selectedTeam2.nameTeam;
            // In the knockout phase the header shows fixed text and hides the per-team rank lines.
            // Otherwise it shows "round current / total" plus each team's current rank and points.
            if(GameEngineSingleton<SeasonManager>.Instance.isKOPhase(this.selectedSeason, GameEngineSingleton<PlayerProfile>.Instance.selectedTeam1))
            {
                labelSeasonInfoStat.text = "破坏阶段";
                labelSeasonInfoTeamLeftStat.gameObject.SetActive(false);
                labelSeasonInfoTeamRightStat.gameObject.SetActive(false);
            }
            else
            {
                labelSeasonInfoStat.text = "第 " + GameEngineSingleton<SeasonManager>.Instance.loadSeasonValue(selectedSeason, SeasonManager.StorageKey.SeasonRound) + " / " + selectedSeason.rounds + "轮";
                labelSeasonInfoTeamLeftStat.text = "排名 " + GameEngineSingleton<SeasonManager>.Instance.loadSeasonTeamValue(this.selectedSeason, GameEngineSingleton<PlayerProfile>.Instance.selectedTeam1, SeasonManager.StorageKey.SeasonRankCurrent) + " , " + GameEngineSingleton<SeasonManager>.Instance.loadSeasonTeamValue(this.selectedSeason, GameEngineSingleton<PlayerProfile>.Instance.selectedTeam1, SeasonManager.StorageKey.SeasonPoints) + " 胜";
                labelSeasonInfoTeamRightStat.text = "排名 " + GameEngineSingleton<SeasonManager>.Instance.loadSeasonTeamValue(this.selectedSeason, GameEngineSingleton<PlayerProfile>.Instance.selectedTeam2, SeasonManager.StorageKey.SeasonRankCurrent) + " , " + GameEngineSingleton<SeasonManager>.Instance.loadSeasonTeamValue(this.selectedSeason, GameEngineSingleton<PlayerProfile>.Instance.selectedTeam2, SeasonManager.StorageKey.SeasonPoints) + " 胜";
                labelSeasonInfoTeamLeftStat.gameObject.SetActive(true);
                labelSeasonInfoTeamRightStat.gameObject.SetActive(true);
            }
        }
    }
	
	/// <summary>
	/// Page-change callback of the team scroll view. It takes both the node and its team from the
	/// new page and re-checks whether Next is allowed.
	/// </summary>
	public void OnTeamSelected(int index, Transform selectedPage)
    {
        this.selectedTeamNode = selectedPage.GetComponent<PanelTeamNode>();
        this.selectedTeam = selectedPage.GetComponent<PanelTeamNode>().teamDefinition;
        VerifySelection();
    }

    /// <summary>
    /// Page-change callback of the season scroll view. Selecting a season always rebuilds the whole
    /// right-hand side.
    /// </summary>
    public void OnSeasonSelected(int index, Transform selectedPage)
    {
        this.selectedSeasonNode = selectedPage.GetComponent<PanelSeasonNode>();
        this.selectedSeason = selectedPage.GetComponent<PanelSeasonNode>().seasonDefinition;
        RebuildSeason();
    }
    
    /// <summary>
    /// Chooses one of three layouts for the selected season: locked behind videos, running, or not
    /// yet started. It then updates Next.
    /// </summary>
    public void RebuildSeason()
    {         
        // Navigation is a struct, so it is copied, changed and assigned back. By default, right
        // from the season list and down from Next both lead to the season info view. The
        // not-started branch redirects both to the team list.
        UnityEngine.UI.Navigation navigation = scrollViewSeasons.GetComponent<Selectable>().navigation; 
        navigation.selectOnRight = scrollViewSeasonInfo.GetComponent<Selectable>();
        scrollViewSeasons.GetComponent<Selectable>().navigation = navigation; 
        navigation = buttonNext.GetComponent<Selectable>().navigation; 
        navigation.selectOnDown = scrollViewSeasonInfo.GetComponent<Selectable>();
        buttonNext.GetComponent<Selectable>().navigation = navigation; 
        // Locked state: only the unlock-by-video page is shown, with a count of remaining videos
        // from GetVideosToWatchLeft.
        if(this.selectedSeason.RequiresVideoWatchToUnlock())
        {
            this.panelSeasonInfo.gameObject.SetActive(true);
            this.panelTeamSelect.gameObject.SetActive(false);
            this.panelUnlockByVideo.gameObject.SetActive(true);
            this.panelSeasonStat.gameObject.SetActive(false);
            this.panelRoundTable.gameObject.SetActive(false);
            this.panelKnockOut.gameObject.SetActive(false);
            this.panelSeasonComplete.gameObject.SetActive(false);
            this.panelSeasonOptions.gameObject.SetActive(false);
            this.buttonLabelNext.text = "继续";
            this.labelTeamOrStatsBig.text = "视频";
            this.labelTeamOrStatsSmall.text = "观看";
            Debug.Log("this.selectedSeason.name = " + selectedSeason.name);
            int videoRemaining = selectedSeason.GetVideosToWatchLeft();
            this.labelWatchVideosLeft.text = "观看 " + videoRemaining + "个视频" + " 开启这一赛季";
            scrollViewSeasonInfo.RebuildContent();
            scrollViewSeasonInfo.ScrollTo(0, false);
        }
        else if(GameEngineSingleton<PlayerProfile>.Instance.IsSeasonRunning(this.selectedSeason))
        {
            this.panelSeasonInfo.gameObject.SetActive(true);
            this.panelTeamSelect.gameObject.SetActive(false);
            this.panelUnlockByVideo.gameObject.SetActive(false);
            // Whether the table and bracket pages exist depends on the season format. They are
            // enabled before BuildSeasonInfo so that GameObject.Find in BuildKnockout can reach
            // the bracket nodes.
            this.panelRoundTable.gameObject.SetActive(GameEngineSingleton<SeasonManager>.Instance.hasSeasonGotRoundRobin(selectedSeason));
            this.panelKnockOut.gameObject.SetActive(GameEngineSingleton<SeasonManager>.Instance.hasSeasonGotKOphase(selectedSeason));
            this.panelSeasonOptions.gameObject.SetActive(true);
            BuildSeasonInfo();
            if(GameEngineSingleton<SeasonManager>.Instance.isSeasonFinished(this.selectedSeason))
            {
                this.panelSeasonComplete.gameObject.SetActive(true);
                this.panelSeasonStat.gameObject.SetActive(false);
                buttonLabelNext.text = "完成";
                string result = string.Empty;
                // GetSeasonResult fills the result text by ref and returns the final place. Places
                // 1, 2 and 3 map to gold, silver and bronze trophies, and any other place hides
                // the trophy.
                int place = GameEngineSingleton<SeasonManager>.Instance.GetSeasonResult(this.selectedSeason, ref result);
                this.labelSeasonCompleteResult.text = result;
                if(selectedSeasonNode != null)
                {
                    selectedSeasonNode.seasonDefinition = this.selectedSeason;
                }

                if(GameEngineSingleton<PlayerProfile>.Instance.selectedTeam1 != null)
                {
                    this.imageSeasonCompleteTeamLogo.sprite = GameEngineSingleton<PlayerProfile>.Instance.selectedTeam1.logo;
                    this.labelSeasonCompleteTeamName.text = GameEngineSingleton<PlayerProfile>.Instance.selectedTeam1.nameTeam;
                }             
                if(place >= 1 && place <= 3)
                {
                    this.imageSeasonCompleteTrophy.gameObject.SetActive(true);
                    switch(place)
                    {
                        case 1:
                            this.imageSeasonCompleteTrophy.sprite = this.spriteTrophyGold;
                            break;
                        case 2:
                            this.imageSeasonCompleteTrophy.sprite = this.spriteTrophySilver;
                            break;
                        case 3:
                            this.imageSeasonCompleteTrophy.sprite = this.spriteTrophyBronze;
                            break;
                    }
                }
                else
                {
                     this.imageSeasonCompleteTrophy.gameObject.SetActive(false);
                }
                scrollViewSeasonInfo.RebuildContent();
                scrollViewSeasonInfo.ScrollTo(0, false);
            }
            else
            {
                scrollViewSeasonInfo.RebuildContent();
                // In an ongoing season, the view opens on page 2 when the player is in the
                // knockout phase of a season with league rounds, and on page 1 otherwise.
                if (GameEngineSingleton<SeasonManager>.Instance.isKOPhase(this.selectedSeason, GameEngineSingleton<PlayerProfile>.Instance.selectedTeam1))
                {
                    if (this.selectedSeason.rounds > 0)
                    {
                        scrollViewSeasonInfo.ScrollTo(2, false);
                    }
                    else
                    {
                        scrollViewSeasonInfo.ScrollTo(1, false);
                    }
                }
                else
                {
                    scrollViewSeasonInfo.ScrollTo(1, false);
                }
                this.panelSeasonComplete.gameObject.SetActive(false);
                this.buttonLabelNext.text = "继续";
                this.panelSeasonStat.gameObject.SetActive(true);
            }
            this.labelTeamOrStatsBig.text = "赛季开始";
            this.labelTeamOrStatsSmall.text = string.Empty;
        }
        else
        {
            // Not-started state: the team picker replaces every season info panel, and the team
            // nodes are rebuilt for this season.
            this.buttonLabelNext.text = "开始赛季";

            // Point navigation at the team selection
            navigation = scrollViewSeasons.GetComponent<Selectable>().navigation;
            navigation.selectOnRight = scrollViewTeams.GetComponent<Selectable>();
            scrollViewSeasons.GetComponent<Selectable>().navigation = navigation;
            navigation = buttonNext.GetComponent<Selectable>().navigation;
            navigation.selectOnDown = scrollViewTeams.GetComponent<Selectable>();
            buttonNext.GetComponent<Selectable>().navigation = navigation;

            this.panelSeasonInfo.gameObject.SetActive(false);
            this.panelTeamSelect.gameObject.SetActive(true);
            this.panelUnlockByVideo.gameObject.SetActive(false);
            this.panelSeasonStat.gameObject.SetActive(false);
            this.panelRoundTable.gameObject.SetActive(false);
            this.panelKnockOut.gameObject.SetActive(false);
            this.panelSeasonOptions.gameObject.SetActive(false);
            this.panelSeasonComplete.gameObject.SetActive(false);
            this.labelTeamOrStatsBig.text = "团队";
            this.labelTeamOrStatsSmall.text = "选择";
            BuildTeamNodes();
        }
        VerifySelection();
    }

    /// <summary>
    /// Next is disabled while the season or team is missing, the season is locked, or the team
    /// still needs videos. Both remaining branches enable it, finished season or not.
    /// </summary>
    private void VerifySelection()
    {
        if (this.selectedTeam == null || this.selectedSeason == null || this.selectedSeason.IsLocked() || selectedTeam.RequiresVideoWatchToUnlock(true, false))
        {
            this.buttonNext.interactable = false;
        }
        else if (GameEngineSingleton<SeasonManager>.Instance.isSeasonFinished(this.selectedSeason))
        {
            this.buttonNext.interactable = true;
        }
        else
        {
            this.buttonNext.interactable = true;
        }
    }
	
	/// <summary>
	/// Handles two stages. If the season was not running, it is marked running with this team, and
	/// the menu switches to the running layout with the info view focused. If it was already
	/// running, it prepares the profile and opens the game settings menu.
	/// </summary>
	public void OnNextClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        // Read before SetSeasonRunning sets it to true, so the first click only starts the season
        // and a later click starts a match.
        bool isRunning = GameEngineSingleton<PlayerProfile>.Instance.IsSeasonRunning(this.selectedSeason);
        GameEngineSingleton<PlayerProfile>.Instance.SetSeasonRunning(this.selectedSeason, true);
        GameEngineSingleton<PlayerProfile>.Instance.SetLastPlayedSeason(this.selectedSeason, GameEngineSingleton<PlayerProfile>.Instance.selectedGameModeDefinition);
        GameEngineSingleton<PlayerProfile>.Instance.SetSeasonTeam(this.selectedSeason, GameEngineSingleton<PlayerProfile>.Instance.selectedGameModeDefinition, this.selectedTeam);
		if(!isRunning)
		{
            // Rebuilding now takes the running branch, because the season was just marked running
            // and its team stored.
            RebuildSeason();
            this.SaveSelection();
			scrollViewSeasonInfo.RebuildContent();
            scrollViewSeasonInfo.ScrollTo(0, true);
            GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = scrollViewSeasonInfo.gameObject;
		}
		else
		{
            GameEngineSingleton<PlayerProfile>.Instance.selectedTeam1 = this.selectedTeam;
            GameEngineSingleton<PlayerProfile>.Instance.demo = false;
            // Stores this menu's object name as the place to return to after the match.
            GameEngineSingleton<PlayerProfile>.Instance.returnToMenuAfterGame = this.name;
			GameEngineSingleton<PlayerProfile>.Instance.selectedGameModeDefinition.seasonDefinition = this.selectedSeason;
            this.SaveSelection();
            this.menuManager.ShowMenu(this.menuGameSettings, true);
        }
    }
	
	/// <summary>
	/// Saves first, plays the click, then returns to the game mode selection menu.
	/// </summary>
	public void OnBackClicked()
	{
		this.SaveSelection();
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
		this.menuManager.ShowMenu(this.menuGameModeSelect, true);
	}
	
	public void OnOptionsClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
	}

    public void SaveSelection()
    {
	}
	
	/// <summary>
	/// Opens a confirmation dialog pushed over this menu. Reset is the right button and gets
	/// initial focus; cancel on the left does nothing.
	/// </summary>
	public void OnResetSeason()
    {
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        Dialog dialogInfo = Instantiate(this.prefabDialog.gameObject).GetComponent<Dialog>();
        dialogInfo.labelHeader.text = "重置赛季";
        dialogInfo.labelButtonLeft.text = "取消";
        dialogInfo.labelButtonRight.text = "重置";
        dialogInfo.labelTitle.text = "是否重复本赛季？";
        dialogInfo.labelText.text = String.Empty;
        dialogInfo.onRightButton = OnResetSeasonConfirm;
        dialogInfo.onLeftButton = OnResetSeasonCancel;
        dialogInfo.initialSelectedGameObject = dialogInfo.panelButtonRight;
        this.menuManager.PushMenu(dialogInfo);
    }

    /// <summary>
    /// Resets the season in the profile, writes storage at once, then rebuilds the layout. Focus
    /// goes to the info view if it is still active after the rebuild, and to the team list
    /// otherwise.
    /// </summary>
    public void OnResetSeasonConfirm()
    {
        GameEngineSingleton<PlayerProfile>.Instance.ResetSeason(this.selectedSeason);
        GameEngineSingleton<GameEngineStorage>.Instance.Save();
        RebuildSeason();
        if(scrollViewSeasonInfo.gameObject.active)
        {
            GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = scrollViewSeasonInfo.gameObject;
        }
        else
        {
            GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = scrollViewTeams.gameObject;
        }
    }

    public void OnResetSeasonCancel()
    {
    }

    /// <summary>
    /// Callback after a season-unlock video. It raises the season's watched count and rebuilds, so
    /// the season leaves the locked layout once enough videos are counted.
    /// </summary>
    public void OnRewardedInterstitialComplete()
    {
        if (this.selectedSeason == null)
        {
            return;
        }
        this.selectedSeason.IncWatchedVideos();
        RebuildSeason();
        if (scrollViewSeasonInfo.gameObject.active)
        {
            GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = scrollViewSeasonInfo.gameObject;
        }
        else
        {
            GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = scrollViewTeams.gameObject;
        }
    }
	
	/// <summary>
	/// Callback after a team-unlock video. It credits selectedTeam, refreshes only the team node
	/// with the same nameShort, and re-checks Next without rebuilding the list.
	/// </summary>
	public void OnRewardedInterstitialCompleteUnlockTeam()
    {
        if (this.selectedSeason == null)
        {
            return;
        }
		if(this.selectedTeam == null)
		{
			return;
		}
        this.selectedTeam.IncWatchedVideos();
		foreach(Transform child in scrollViewTeams.content)
		{
			if(child.GetComponent<PanelTeamNode>().teamDefinition.nameShort == this.selectedTeam.nameShort)
			{
				child.GetComponent<PanelTeamNode>().UpdateWatchVideo(true, false);
				break;
			}
		}
		VerifySelection();
    }
	
	/// <summary>
	/// Requests a rewarded video whose completion credits whatever team is selected when the
	/// callback runs.
	/// </summary>
	public void OnWatchVideoUnlockTeam()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        GameEngineSingleton<GameEngineAds>.Instance.ShowRewardedVideo(OnRewardedInterstitialCompleteUnlockTeam);
    }

    /// <summary>
    /// Picks the SDK call from the selected season's asset name, each given
    /// OnRewardedInterstitialComplete as its callback. A season with any other name triggers no
    /// call, and the click sound still plays.
    /// </summary>
    public void OnWatchVideoClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);


        if(this.selectedSeason.name=="Seasonmedium")
        {
            SingleData<UnityCallSDK>.Instance.BanSaiJi(OnRewardedInterstitialComplete);
        }
        if (this.selectedSeason.name == "Seasonlong")
        {
            SingleData<UnityCallSDK>.Instance.QuSaiJi(OnRewardedInterstitialComplete);
        }
        if (this.selectedSeason.name == "Seasondjw")
        {
            SingleData<UnityCallSDK>.Instance.SNSBei(OnRewardedInterstitialComplete);
        }
        if (this.selectedSeason.name == "Seasoninternationallong")
        {
            SingleData<UnityCallSDK>.Instance.UnLockEndless(OnRewardedInterstitialComplete);
        }
        if (this.selectedSeason.name == "Seasonamerica")
        {
            SingleData<UnityCallSDK>.Instance.UnLockUSA(OnRewardedInterstitialComplete);
        }
        if (this.selectedSeason.name == "Seasoneurope")
        {
            SingleData<UnityCallSDK>.Instance.UnLockTX(OnRewardedInterstitialComplete);
        }
    }
	
	/// <summary>
	/// Resolves the current match without playing it. index is cast to Team and also sets the
	/// score: 1 gives 10:0, 2 gives 0:10, and any other value gives 0:0. The screen then rebuilds
	/// with the new standings.
	/// </summary>
	public void Simulate(int index)
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
		GameEngineSingleton<SeasonManager>.Instance.simuRound(
				this.selectedSeason, 
				GameEngineSingleton<PlayerProfile>.Instance.selectedTeam1,
				GameEngineSingleton<PlayerProfile>.Instance.selectedTeam2,
				(Team) index,
				(index == 1) ? 10 : 0,
				(index == 2) ? 10 : 0);
		RebuildSeason();
		GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = scrollViewSeasonInfo.gameObject;
	}

    public void OnSeasonInfoPanelSelected(int index, Transform selectedPage)
    {
        this.selectedSeasonInfoPanel = selectedPage;
    }

    /// <summary>
    /// Forwards a submit on the info view to the button of the current page, only for the
    /// unlock-by-video and season options pages.
    /// </summary>
    public void OnSeasonInfoSubmit()
    {
        if(this.selectedSeasonInfoPanel == this.panelUnlockByVideo.transform)
        {
            PointerEventData buttonPointerEventData = new PointerEventData(EventSystem.current);
            ExecuteEvents.Execute(this.panelSeasonUnlockByVideoButton.gameObject, buttonPointerEventData, ExecuteEvents.submitHandler);
        }        
        else if(this.selectedSeasonInfoPanel == this.panelSeasonOptions.transform)
        {
            PointerEventData buttonPointerEventData = new PointerEventData(EventSystem.current);
            ExecuteEvents.Execute(this.panelSeasonResetButton.gameObject, buttonPointerEventData, ExecuteEvents.submitHandler);
        }
    }
    /// <summary>
    /// Submit on the team list only acts on teams still locked behind videos, where it presses that
    /// node's watch-video button.
    /// </summary>
    public void OnTeamSelectSubmit()
    {
        if(this.selectedTeam == null || selectedTeamNode == null)
        {
            return;
        }
        if(this.selectedTeam.RequiresVideoWatchToUnlock(true, false))
        {
            PointerEventData buttonPointerEventData = new PointerEventData(EventSystem.current);
            ExecuteEvents.Execute(this.selectedTeamNode.buttonWatchVideo.gameObject, buttonPointerEventData, ExecuteEvents.submitHandler);
        }
    }
}
