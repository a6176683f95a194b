/*
 * Runs the two-sided team picker for quick and party games: each side lists the seasons that
 * qualify for quick games and, for the chosen season, that season's teams. OnMenuShow rebuilds
 * both season lists and restores the saved seasons and teams for the current mode. It then hands
 * each side to SelectSeason, which marks the season node and rebuilds the team nodes through
 * BuildTeamNodes. Team choices arrive through the team scroll views' page-change events. Next and
 * Back both store the four choices with SaveSelection before switching menus.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using UnityEngine.EventSystems;

public class MenuGameModeQuickGame : Menu {

    /// <summary>
    /// Menu that OnBackClicked shows.
    /// </summary>
    public Menu menuGameModeSelect;

    private MenuManager menuManager;

    /// <summary>
    /// Parents of the season nodes; every child must carry a PanelSeasonSmallPreviewNode, because
    /// the loops in SelectSeason and SelectDeltaSeason call GetComponent on each child without a
    /// null check.
    /// </summary>
    public Transform panelSeasonNodesLeft;
    public Transform panelSeasonNodesRight;
    public GameEngineSnapScrollView scrollViewSeasonsLeft;
    public GameEngineSnapScrollView scrollViewSeasonsRight;

    public GameEngineSnapScrollView scrollViewTeamsLeft;
    public GameEngineSnapScrollView scrollViewTeamsRight;

    /// <summary>
    /// Parent of the left team nodes; BuildTeamNodes compares its panelTeamNodes argument against
    /// this reference to tell the left side from the right.
    /// </summary>
    public Transform panelTeamNodesLeft;

    public Transform panelTeamNodesRight;

    public PanelSeasonSmallPreviewNode prefabPanelSeasonNode;

    public PanelTeamNode prefabPanelTeamNode;

    /// <summary>
    /// Set only by OnLeftTeamChanged, and cleared on show and on a season change; it is null while
    /// no team page is reported.
    /// </summary>
    public TeamDefinition leftTeamSelected;

    public TeamDefinition rightTeamSelected;

    public SeasonDefinition leftSeasonSelected;

    public SeasonDefinition rightSeasonSelected;

    public Button buttonNext;

    public Transform teamSelectBackgroundLeft;

    public Transform teamSelectBackgroundRight;

    public Text labelQuickGame;

    /// <summary>
    /// Menu that OnNextClicked shows.
    /// </summary>
    public Menu menuGameSettings;

    /// <summary>
    /// Overwritten on every show, so any inspector value is replaced; the prefix keeps quick game
    /// and party mode choices apart.
    /// </summary>
    public string storageKey;

    public override void Awake() {
        base.Awake();

        // Looks the manager up by GameObject name, so the scene must hold an object called
        // MenuManager with that component.
        menuManager = GameObject.Find("MenuManager").GetComponent<MenuManager>();


        // Subscribed once in Awake rather than in OnMenuShow, so showing the menu again does not
        // add duplicate handlers.
        scrollViewTeamsLeft.onPageChange += OnLeftTeamChanged;
        scrollViewTeamsRight.onPageChange += OnRightTeamChanged;
    }

    public override void OnMenuShow() {

        // The mode flag picks both the title text and the storage prefix. For example, in party
        // mode the left team is read from and saved to "PartyMode_LeftTeam".
        if (GameEngineSingleton<PlayerProfile>.Instance.selectedGameModeDefinition.partyMode) {
            labelQuickGame.text = "派对模式";
            storageKey = "PartyMode";
        } else {
            labelQuickGame.text = "快速开始";
            storageKey = "QuickGame";
        }


        // The placeholder backgrounds stay visible until a team page change reports a node for
        // that side.
        teamSelectBackgroundLeft.gameObject.SetActive(true);
        teamSelectBackgroundRight.gameObject.SetActive(true);


        leftTeamSelected = null;
        rightTeamSelected = null;

        // Saved seasons are looked up by stored name; if the lookup yields null, the loop below
        // falls back to the first eligible season.
        leftSeasonSelected = GameEngineSingleton<PlayerProfile>.Instance.GetSeasonByName(GameEngineSingleton<GameEngineStorage>.Instance.plist.getString(storageKey + "_LeftSeason"));
        rightSeasonSelected = GameEngineSingleton<PlayerProfile>.Instance.GetSeasonByName(GameEngineSingleton<GameEngineStorage>.Instance.plist.getString(storageKey + "_RightSeason"));

        // Old nodes are destroyed first because this runs on every show and would otherwise stack
        // duplicate nodes.
        GameEngineMisc.DestroyChildGameObjects(panelSeasonNodesLeft);
        GameEngineMisc.DestroyChildGameObjects(panelSeasonNodesRight);

        List<SeasonDefinition> seasonDefinitions = GameEngineSingleton<PlayerProfile>.Instance.seasonDefinitions;
        // Sorts the profile's own list in place, ascending by sortNo: for sortNo 3 and 1 the
        // lambda returns 2, so the season with 1 comes first.
        seasonDefinitions.Sort((SeasonDefinition x, SeasonDefinition y) => { return x.sortNo - y.sortNo; });

        // first season has to be sba
        SeasonDefinition sbaSeasonDefinition = null;
        // The loop does not break, so if several seasons carry that name, the last one found is
        // moved to the front.
        foreach (SeasonDefinition seasonDefinition in seasonDefinitions) {
            if (seasonDefinition.name == "SeasonSBA") {
                sbaSeasonDefinition = seasonDefinition;
            }
        }
        if (sbaSeasonDefinition != null) {
            seasonDefinitions.Remove(sbaSeasonDefinition);
            seasonDefinitions.Insert(0, sbaSeasonDefinition);
        }

        PanelSeasonSmallPreviewNode seasonSmallPreviewLeftSelected = null;

        PanelSeasonSmallPreviewNode seasonSmallPreviewRightSelected = null;

        // Each eligible season gets one node per side. The node variables are declared inside the
        // loop body, so each click lambda captures its own node.
        foreach (SeasonDefinition seasonDefinition in seasonDefinitions) {
            if (!seasonDefinition.isQuickGameEligible) {
                continue;
            }

            PanelSeasonSmallPreviewNode seasonNodeLeft = Instantiate(prefabPanelSeasonNode.gameObject).GetComponent<PanelSeasonSmallPreviewNode>();
            seasonNodeLeft.seasonDefinition = seasonDefinition;
            seasonNodeLeft.transform.SetParent(panelSeasonNodesLeft, false);
            seasonNodeLeft.button.onClick.AddListener(() => {
                OnLeftSeasonSelected(seasonNodeLeft);
            });
            // A saved season that matches a node wins. With nothing saved, the first eligible
            // season claims the selection, and later seasons no longer match. If the saved season
            // has no node, the preview variable stays null and no season node is marked.
            if (seasonDefinition == leftSeasonSelected || leftSeasonSelected == null) {
                leftSeasonSelected = seasonDefinition;
                seasonSmallPreviewLeftSelected = seasonNodeLeft;
            }

            PanelSeasonSmallPreviewNode seasonNodeRight = Instantiate(prefabPanelSeasonNode.gameObject).GetComponent<PanelSeasonSmallPreviewNode>();
            seasonNodeRight.seasonDefinition = seasonDefinition;
            seasonNodeRight.transform.SetParent(panelSeasonNodesRight, false);
            seasonNodeRight.button.onClick.AddListener(() => {
                OnRightSeasonSelected(seasonNodeRight);
            });
            if (seasonDefinition == rightSeasonSelected || rightSeasonSelected == null) {
                rightSeasonSelected = seasonDefinition;
                seasonSmallPreviewRightSelected = seasonNodeRight;
            }

        }


        SelectSeason(scrollViewTeamsLeft, panelSeasonNodesLeft, panelTeamNodesLeft, seasonSmallPreviewLeftSelected);
        SelectSeason(scrollViewTeamsRight, panelSeasonNodesRight, panelTeamNodesRight, seasonSmallPreviewRightSelected);
        // The left list starts on the first team and the right on the second, so with one season
        // and teams A, B, C sorted, the sides default to A and B.
        scrollViewTeamsLeft.ScrollTo(0, false);
        scrollViewTeamsRight.ScrollTo(1, false);


        // Content is rebuilt after the nodes are added, so the scroll view knows its children
        // before ScrollToNode positions the selected season.
        scrollViewSeasonsLeft.RebuildContent();
        if (seasonSmallPreviewLeftSelected != null) {
            scrollViewSeasonsLeft.ScrollToNode(seasonSmallPreviewLeftSelected.transform, false);
        }

        scrollViewSeasonsRight.RebuildContent();
        if (seasonSmallPreviewRightSelected != null) {
            scrollViewSeasonsRight.ScrollToNode(seasonSmallPreviewRightSelected.transform, false);
        }


        // The -1 default matches what SaveSelection writes when no team was selected.
        TeamDefinition teamLeftSavedDefinition = GameEngineSingleton<PlayerProfile>.Instance.GetTeamByUniqueId(GameEngineSingleton<GameEngineStorage>.Instance.plist.getInt(storageKey + "_LeftTeam", -1));
        TeamDefinition teamRightSavedDefinition = GameEngineSingleton<PlayerProfile>.Instance.GetTeamByUniqueId(GameEngineSingleton<GameEngineStorage>.Instance.plist.getInt(storageKey + "_RightTeam", -1));

        // A saved team is matched by nameTeam against the nodes of the chosen season, and the
        // page change of the scroll selects it. If the season no longer holds it, the list stays
        // at its default position and the team shown there stays selected.
        int index = 0;
        if (teamLeftSavedDefinition != null) {
            foreach (Transform transform in panelTeamNodesLeft) {
                if (transform.GetComponent<PanelTeamNode>().teamDefinition.nameTeam == teamLeftSavedDefinition.nameTeam) {
                    scrollViewTeamsLeft.ScrollTo(index, false);
                    break;
                }
                index++;
            }
        }

        if (teamRightSavedDefinition != null ) {

            // Reset because the left loop leaves index past zero when it ran.
            index = 0;
            foreach (Transform transform in panelTeamNodesRight) {
                if (transform.GetComponent<PanelTeamNode>().teamDefinition.nameTeam == teamRightSavedDefinition.nameTeam) {
                    scrollViewTeamsRight.ScrollTo(index, false);
                    break;
                }
                index++;
            }
        }
        VerifySelection();
    }



    private void VerifySelection() {
        // Enables Next with no condition on the current selections; every selection path calls it
        // after changing state.
        buttonNext.interactable = true;
    }


    public void BuildTeamNodes(GameEngineSnapScrollView scrollView, Transform panelTeamNodes, PanelSeasonSmallPreviewNode seasonNode) {
        // The old team nodes go first; with a null season node the panel is left empty and the
        // scroll view is rebuilt with no pages.
        GameEngineMisc.DestroyChildGameObjects(panelTeamNodes);

        if (seasonNode != null) {
            List<TeamDefinition> teamDefinitions = seasonNode.seasonDefinition.teams;
            // Sorts the season's own team list in place with the culture-sensitive String.Compare,
            // so the node order, and the indices used by ScrollTo, follow nameTeam.
            teamDefinitions.Sort((TeamDefinition x, TeamDefinition y) => { return String.Compare(x.nameTeam, y.nameTeam); });

            foreach (TeamDefinition teamDefinition in teamDefinitions) {
                PanelTeamNode panelTeamNode = Instantiate(prefabPanelTeamNode.gameObject).GetComponent<PanelTeamNode>();
                panelTeamNode.gameMode = GameEngineSingleton<PlayerProfile>.Instance.selectedGameModeDefinition;
                panelTeamNode.season = null;
                panelTeamNode.teamDefinition = teamDefinition;
                panelTeamNode.transform.SetParent(panelTeamNodes, false);
                // Only the side decides the watch-video callback; the right side also hides
                // trophies.
                if (panelTeamNodesLeft == panelTeamNodes) {
                    panelTeamNode.onWatchVideoClicked = this.OnWatchVideoClickedLeft;
                } else {
                    panelTeamNode.onWatchVideoClicked = this.OnWatchVideoClickedRight;
                    panelTeamNode.HideTrophies(true);
                }
                panelTeamNode.UpdateWatchVideo(false, true);
            }
        }
        scrollView.RebuildContent();
    }

    public override void OnMenuOpened() {
        base.OnMenuOpened();
        // Gives Next the input focus only when it can be pressed.
        if (buttonNext.interactable) {
            GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = buttonNext.gameObject;
        }
    }


    /// <summary>
    /// Teams are matched by nameShort; only the first matching node on each side is refreshed,
    /// because the same team can appear on both sides.
    /// </summary>
    public void UpdateWatchVideo(TeamDefinition teamDefinition) {
        foreach (Transform transform in panelTeamNodesLeft) {
            if (transform.GetComponent<PanelTeamNode>().teamDefinition.nameShort == teamDefinition.nameShort) {
                transform.GetComponent<PanelTeamNode>().UpdateWatchVideo(false, true);
                break;
            }
        }

        foreach (Transform transform in panelTeamNodesRight) {
            if (transform.GetComponent<PanelTeamNode>().teamDefinition.nameShort == teamDefinition.nameShort) {
                transform.GetComponent<PanelTeamNode>().UpdateWatchVideo(false, true);
                break;
            }
        }

    }
    /// <summary>
    /// Runs after the rewarded video and credits whichever left team is selected at that moment; it
    /// does nothing if none is.
    /// </summary>
    public void OnRewardedInterstitialCompleteLeft() {
        if (leftTeamSelected == null) {
            return;
        }
        leftTeamSelected.IncWatchedVideos();
        UpdateWatchVideo(leftTeamSelected);
        VerifySelection();
    }

    public void OnRewardedInterstitialCompleteRight() {
        if (rightTeamSelected == null) {
            return;
        }
        rightTeamSelected.IncWatchedVideos();
        UpdateWatchVideo(rightTeamSelected);
        VerifySelection();
    }

    public void OnWatchVideoClickedLeft() {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        // The completion callback is bound to the side, so a reward from the left button only
        // touches leftTeamSelected.
        GameEngineSingleton<GameEngineAds>.Instance.ShowRewardedVideo(this.OnRewardedInterstitialCompleteLeft);
    }

    public void OnWatchVideoClickedRight() {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        GameEngineSingleton<GameEngineAds>.Instance.ShowRewardedVideo(this.OnRewardedInterstitialCompleteRight);
    }


    public void SelectSeason(GameEngineSnapScrollView scrollView, Transform panelSeasonNodes, Transform panelTeamNodes, PanelSeasonSmallPreviewNode seasonNode) {
        // Clears the flag on every node before marking one, so at most one season per side shows
        // as selected.
        foreach (Transform transform in panelSeasonNodes) {
            transform.GetComponent<PanelSeasonSmallPreviewNode>().selected = false;
        }
        if (seasonNode != null) {
            seasonNode.selected = true;
        }
        BuildTeamNodes(scrollView, panelTeamNodes, seasonNode);
    }


    public void OnLeftSeasonSelected(PanelSeasonSmallPreviewNode seasonNode) {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        leftSeasonSelected = seasonNode.seasonDefinition;
        SelectSeason(scrollViewTeamsLeft, panelSeasonNodesLeft, panelTeamNodesLeft, seasonNode);
        // Clears the team from the previous season before returning the team list to its first
        // page.
        leftTeamSelected = null;
        scrollViewTeamsLeft.ScrollTo(0, false);
    }


    public void OnRightSeasonSelected(PanelSeasonSmallPreviewNode seasonNode) {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        rightSeasonSelected = seasonNode.seasonDefinition;
        SelectSeason(scrollViewTeamsRight, panelSeasonNodesRight, panelTeamNodesRight, seasonNode);
        rightTeamSelected = null;
        scrollViewTeamsRight.ScrollTo(0, false);
    }

    public void OnLeftTeamChanged(int index, Transform transform) {
        // A null transform means the scroll view reported no node, so the side has no team and its
        // placeholder background shows again.
        if (transform == null) {
            leftTeamSelected = null;
            teamSelectBackgroundLeft.gameObject.SetActive(true);
        } else {
            PanelTeamNode panelTeamNode = transform.GetComponent<PanelTeamNode>();
            leftTeamSelected = panelTeamNode.teamDefinition;
            teamSelectBackgroundLeft.gameObject.SetActive(false);
        }
        VerifySelection();
    }


    public void OnRightTeamChanged(int index, Transform transform) {
        if (transform == null) {
            rightTeamSelected = null;
            teamSelectBackgroundRight.gameObject.SetActive(true);
        } else {
            PanelTeamNode panelTeamNode = transform.GetComponent<PanelTeamNode>();
            rightTeamSelected = panelTeamNode.teamDefinition;
            teamSelectBackgroundRight.gameObject.SetActive(false);
        }
        VerifySelection();
    }

    public void OnNextClicked() {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        GameEngineSingleton<PlayerProfile>.Instance.selectedTeam1 = leftTeamSelected;
        GameEngineSingleton<PlayerProfile>.Instance.selectedTeam2 = rightTeamSelected;

        GameEngineSingleton<PlayerProfile>.Instance.demo = false;
        // Stores this GameObject's name so that the game can come back to this menu afterwards.
        GameEngineSingleton<PlayerProfile>.Instance.returnToMenuAfterGame = this.name;
        GameEngineSingleton<PlayerProfile>.Instance.homeMatch = true;

        // Saved before the menu switch, so the choices are already stored when game settings
        // opens.
        SaveSelection();

        menuManager.ShowMenu(menuGameSettings);
    }

    public void OnBackClicked() {
        // Back also saves, so the choices survive leaving toward mode selection.
        SaveSelection();
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        menuManager.ShowMenu(menuGameModeSelect);
    }

    public void OnOptionsClicked() {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
    }

    public void SaveSelection() {
        // An empty name is stored when no season is set, and -1 when no team is set; these are the
        // values OnMenuShow treats as nothing saved.
        GameEngineSingleton<GameEngineStorage>.Instance.plist.setString(storageKey + "_LeftSeason",
            leftSeasonSelected == null ? string.Empty : leftSeasonSelected.seasonName);
        GameEngineSingleton<GameEngineStorage>.Instance.plist.setString(storageKey + "_RightSeason",
            rightSeasonSelected == null ? string.Empty : rightSeasonSelected.seasonName);

        GameEngineSingleton<GameEngineStorage>.Instance.plist.setInt(storageKey + "_LeftTeam",
            leftTeamSelected == null ? -1 : leftTeamSelected.no);
        GameEngineSingleton<GameEngineStorage>.Instance.plist.setInt(storageKey + "_RightTeam",
            rightTeamSelected == null ? -1 : rightTeamSelected.no);
    }

    public void SelectSeasonLeft(int delta) {
        SelectDeltaSeason(delta, leftSeasonSelected, panelSeasonNodesLeft, scrollViewSeasonsLeft);
    }

    public void SelectSeasonRight(int delta) {
        SelectDeltaSeason(delta, rightSeasonSelected, panelSeasonNodesRight, scrollViewSeasonsRight);
    }

    /// <summary>
    /// Moves the season selection by delta positions in sibling order. The current node is found by
    /// matching seasonDefinition.name, and nothing happens if the season has no node.
    /// </summary>
    public void SelectDeltaSeason(int delta, SeasonDefinition seasonSelected, Transform panelSeasonNodes,
        GameEngineSnapScrollView scrollView) {
        Transform currentTransform = null;
        if (seasonSelected != null) {
            foreach (Transform transform in panelSeasonNodes) {
                if (transform.GetComponent<PanelSeasonSmallPreviewNode>().seasonDefinition.name == seasonSelected.name) {
                    currentTransform = transform;
                    break;
                }
            }
        }

        if (currentTransform == null) {
            return;
        }

        int index = currentTransform.GetSiblingIndex();
        int newIndex = index + delta;
        // Out-of-range moves are ignored: with 4 nodes and the current one at index 3, a delta of
        // +1 gives 4, which is at least childCount, so the method returns.
        if (newIndex >= panelSeasonNodes.childCount || newIndex < 0) {
            return;
        }

        Transform newTransform = panelSeasonNodes.GetChild(newIndex);
        if (newTransform != null) {
            Button button = newTransform.GetComponent<Button>();
            if (button != null) {
                PointerEventData pointer = new PointerEventData(EventSystem.current);
                // A submit event on a Unity Button invokes its onClick. That runs the listener
                // added in OnMenuShow, which selects the season and rebuilds the teams, as a tap
                // would.
                ExecuteEvents.Execute(button.gameObject, pointer, ExecuteEvents.submitHandler);
            }
            scrollView.EnsureVisible(newTransform, false, false);
        }
    }

    public void FocusChild(GameEngineSnapScrollView scrollView) {
        PanelTeamNode panelTeamNodeSelected = null;
        TeamDefinition teamDefinitionSelected;
        Transform panelTeamNodes;
        // Any scroll view other than the left one is treated as the right side.
        if (scrollView == scrollViewTeamsLeft) {
            teamDefinitionSelected = leftTeamSelected;
            panelTeamNodes = panelTeamNodesLeft;
        } else {
            teamDefinitionSelected = rightTeamSelected;
            panelTeamNodes = panelTeamNodesRight;
        }
        foreach (Transform transform in panelTeamNodes) {
            // The selected team is matched by nameShort against the nodes on its side.
            if (transform.GetComponent<PanelTeamNode>().teamDefinition.nameShort == teamDefinitionSelected.nameShort) {
                panelTeamNodeSelected = transform.GetComponent<PanelTeamNode>();
                break;
            }
        }
        if (panelTeamNodeSelected != null) {
            // The watch-video button is submitted only while its panel is active.
            if (panelTeamNodeSelected.panelWatchVideo.gameObject.activeSelf)
            {
                PointerEventData pointer = new PointerEventData(EventSystem.current);
                ExecuteEvents.Execute(panelTeamNodeSelected.buttonWatchVideo.gameObject, pointer, ExecuteEvents.submitHandler);
            }
        }
    }
}
