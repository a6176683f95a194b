/*
 * Runs a team editor screen. A row of season nodes decides which teams fill a snapping team list,
 * and the team on the current page becomes leftTeamSelected. The name inputs, color sliders and
 * webcam logo capture then edit that team in place. OnMenuShow rebuilds both lists and restores
 * the season and team saved under storageKey, and SaveSelection writes them back before the menu
 * is left. Paging the team list reaches OnLeftTeamChanged through the onPageChange event hooked in
 * Awake, which refreshes the fields, sliders and preview character and enables Next only while a
 * team is selected.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System;

public class MenuEditTeams : Menu
{
	public Menu menuGameModeSelect;
    MenuManager menuManager;

    public Transform panelSeasonNodesLeft;
    public GameEngineSnapScrollView scrollViewSeasonsLeft;
    public GameEngineSnapScrollView scrollViewTeamsLeft;
    public Transform panelTeamNodesLeft;
    public PanelSeasonSmallPreviewNode prefabPanelSeasonNode;
    public PanelEditTeamNode prefabPanelEditTeamNode;

    public TeamDefinition leftTeamSelected;
    public SeasonDefinition leftSeasonSelected;

    public Button buttonNext;

    public Transform teamSelectBackgroundLeft;
    public Text labelQuickGame;

    public Menu menuGameSettings;

    /// <summary>
    /// Prefix for the two plist keys this menu uses: storageKey + "_LeftSeason" holds a season name
    /// and storageKey + "_LeftTeam" holds a team no, or -1 when no team is chosen.
    /// </summary>
    public string storageKey;

    public GameObject characterPreview;
    public GameEngineAnimatedCharacter animatedCharacter;

    public Camera cameraCharacterPreview;
    public RawImage rawImageCharacterPreview;
    RenderTextureFormat renderTextureFormat;
    int renderTextureDepth;
    int renderTextureWidth;
    int renderTextureHeight;

    public InputField inputTeamName;
    public InputField inputTeamShort;
    public Slider sliderShirtColor;
    public Slider sliderPantsColor;
    public Slider sliderSocksColor;

    public RectTransform panelDetail;

    public RectTransform panelPhoto;
    public RectTransform panelNoCam;

    public PhotoRecorder photoRecorder;
    public Image imagePhotoRecorderObject;
    public RenderTexture renderedLogoTexture;

    public Sprite testSpriteEditor;
    public Image imageDetailedLogo;

    /// <summary>
    /// Palette the three color sliders index into; it is built in Awake and holds 126 entries, so
    /// slider values run from 0 to 125.
    /// </summary>
    public Color32[] colorArray;

    public override void Awake()
    {
        base.Awake();

        this.menuManager = GameObject.Find("MenuManager").GetComponent<MenuManager>();

        // Every page change of the team list from here on goes to OnLeftTeamChanged, which is the
        // only place a scrolled-to team becomes leftTeamSelected.
        this.scrollViewTeamsLeft.onPageChange += this.OnLeftTeamChanged;

        this.renderTextureFormat = this.cameraCharacterPreview.targetTexture.format;
        this.renderTextureDepth = this.cameraCharacterPreview.targetTexture.depth;
        this.renderTextureWidth = this.cameraCharacterPreview.targetTexture.width;
        this.renderTextureHeight = this.cameraCharacterPreview.targetTexture.height;

        // Each seed is a direction the running color walks along: starting from black it goes to
        // red, yellow, green, cyan, blue, magenta and finally white.
        Color[] seeds = new []
        {
            new Color(1,0,0),
            new Color(0,1,0),
            new Color(-1,0,0),
            new Color(0,0,1),
            new Color(0,-1,0),
            new Color(1,0,0),
            new Color(0,1,0),
        };

        // N = 126 and rs = 126 / 7 = 18, so each seed gets 18 steps of seed / 18. For example, the
        // first seed walks red from 1/18 up to about 1, and the third seed then takes red back
        // down to about 0 while green stays at 1.
        int N = 7 * 6 * 3;
        this.colorArray = new Color32[N];
        int rs = N / 7;
        int i = 0;
        Color c = Color.black;
        foreach (Color seed in seeds)
        {
            for(int n = 0; n < rs; ++n)
            {
                c += new Color(seed.r / rs, seed.g / rs, seed.b / rs);
                this.colorArray[i++] = c;
            }
        }

        // All three sliders cover the full palette, so a slider value cast to int is always a
        // valid colorArray index in GetColor32.
        this.sliderShirtColor.minValue = 0f;
        this.sliderShirtColor.maxValue = this.colorArray.Length - 1;

        this.sliderPantsColor.minValue = 0f;
        this.sliderPantsColor.maxValue = this.colorArray.Length - 1;

        this.sliderSocksColor.minValue = 0f;
        this.sliderSocksColor.maxValue = this.colorArray.Length - 1;
    }

    public override void OnMenuShow()
    {
        this.characterPreview.gameObject.SetActive(true);

        this.panelDetail.gameObject.SetActive(true);
        this.panelPhoto.gameObject.SetActive(false);
        this.panelNoCam.gameObject.SetActive(false);

        this.teamSelectBackgroundLeft.gameObject.SetActive(true);

        // Any team selection is cleared before the lists are rebuilt; the saved team is restored
        // further down, once the team nodes exist.
        this.leftTeamSelected = null;
        PanelSeasonSmallPreviewNode seasonNodeSelectLeft = null;

        // find previously selected season
        this.leftSeasonSelected = GameEngineSingleton<PlayerProfile>.Instance.GetSeasonByName(
            GameEngineSingleton<GameEngineStorage>.Instance.plist.getString(
                this.storageKey + "_LeftSeason", null));

        GameEngineMisc.DestroyChildGameObjects(this.panelSeasonNodesLeft, true, true);

        // build season buttons
        List<SeasonDefinition> sdfs = GameEngineSingleton<PlayerProfile>.Instance.seasonDefinitions;
		// Seasons are ordered by ascending sortNo, and then the one named "SeasonSBA", if present,
		// is moved to the front.
		sdfs.Sort(delegate(SeasonDefinition x, SeasonDefinition y) 
        { 
            return x.sortNo - y.sortNo; 
        });

        SeasonDefinition sbaSeason = null;
        foreach (SeasonDefinition sdf in sdfs)
        {
            if (sdf.name == "SeasonSBA")
            {
                sbaSeason = sdf;
            }
        }
        if (sbaSeason != null)
        {
            sdfs.Remove(sbaSeason);
            sdfs.Insert(0, sbaSeason);
        }

        foreach (SeasonDefinition sdf in sdfs)
        {
            // Only quick-game-eligible seasons get a node. Each node's click handler captures its
            // own node and routes to OnLeftSeasonSelected.
            if (sdf.isQuickGameEligible)
            {
                PanelSeasonSmallPreviewNode seasonNodeLeft = GameObject.Instantiate(
                    this.prefabPanelSeasonNode.gameObject).GetComponent<PanelSeasonSmallPreviewNode>();

                seasonNodeLeft.seasonDefinition = sdf;
                seasonNodeLeft.transform.SetParent(this.panelSeasonNodesLeft, false);

                seasonNodeLeft.button.onClick.AddListener
                (
                    delegate() { this.OnLeftSeasonSelected(seasonNodeLeft); }
                );

                // When no season was restored, leftSeasonSelected is null at the first eligible
                // season, so that season becomes the selection and later nodes only match it. When
                // a saved season exists but is not eligible, no node matches and
                // seasonNodeSelectLeft stays null, which leaves the team list empty.
                if (sdf == this.leftSeasonSelected || this.leftSeasonSelected == null)
                {
                    this.leftSeasonSelected = sdf;
                    seasonNodeSelectLeft = seasonNodeLeft;
                }
            }
        }

        // Building the team nodes for the chosen season has to happen before the saved team is
        // searched for below, because that search walks panelTeamNodesLeft.
        this.SelectSeason(this.scrollViewTeamsLeft, this.panelSeasonNodesLeft, this.panelTeamNodesLeft, seasonNodeSelectLeft);
        this.scrollViewTeamsLeft.ScrollTo(0, false);
        this.scrollViewSeasonsLeft.RebuildContent();

        if (seasonNodeSelectLeft != null)
        {
            this.scrollViewSeasonsLeft.ScrollToNode(seasonNodeSelectLeft.transform, false);
        }

        // find previously selected team
        TeamDefinition tdf = GameEngineSingleton<PlayerProfile>.Instance.GetTeamByUniqueId
        (
            GameEngineSingleton<GameEngineStorage>.Instance.plist.getInt(this.storageKey + "_LeftTeam", -1)
        );
        // A saved id of -1, or an id with no team, leaves leftTeamSelected null and Next disabled.
        if (tdf != null)
        {
            this.leftTeamSelected = tdf;
        }

        int teamPos = 0;

        // select home team
        if (this.leftTeamSelected != null)
        {
            // teamPos counts nodes until one has the same nameTeam as the restored team, and that
            // index is the page scrolled to. If the team is not in the current season's list, no
            // scroll happens, yet leftTeamSelected stays set.
            foreach (Transform t in this.panelTeamNodesLeft)
            {
                if (t.GetComponent<PanelEditTeamNode>().teamDefinition.nameTeam == this.leftTeamSelected.nameTeam)
                {
                    this.scrollViewTeamsLeft.ScrollTo(teamPos, false);
                    break;
                }
                teamPos++;
            }
        }

        this.VerifySelection();
    }

    /// <summary>
    /// Next is interactable only while a team is selected.
    /// </summary>
    void VerifySelection()
    {
        if (this.leftTeamSelected == null)
        {
            this.buttonNext.interactable = false;
        }
        else
        {
            this.buttonNext.interactable = true;
        }
    }

    /// <summary>
    /// Replaces all team nodes with one per team of the given season, sorted by nameTeam with
    /// string.Compare. A null seasonNode leaves the panel empty. The scroll view is rebuilt in both
    /// cases so its pages match the new children.
    /// </summary>
    public void BuildTeamNodes(GameEngineSnapScrollView scrollView, Transform panelTeamNodes, PanelSeasonSmallPreviewNode seasonNode)
    {
        GameEngineMisc.DestroyChildGameObjects(panelTeamNodes, true, true);

        if (seasonNode != null)
        {
            List<TeamDefinition> tdfs = seasonNode.seasonDefinition.teams;
            tdfs.Sort
            (
                delegate (TeamDefinition x, TeamDefinition y)
                {
                    return string.Compare(x.nameTeam, y.nameTeam);
                }
            );

            foreach (TeamDefinition tdf in tdfs)
            {
                PanelEditTeamNode teamNode = GameObject.Instantiate(this.prefabPanelEditTeamNode.gameObject).GetComponent<PanelEditTeamNode>();
                // Each node is tagged with the profile's current game mode and no season.
                teamNode.gameMode = GameEngineSingleton<PlayerProfile>.Instance.selectedGameModeDefinition;
                teamNode.season = null;
                teamNode.teamDefinition = tdf;

                teamNode.transform.SetParent(panelTeamNodes, false);
            }
        }

        scrollView.RebuildContent();
    }

    public override void OnMenuOpened()
    {
        base.OnMenuOpened();

        // set first button as selected
        if (this.buttonNext.interactable)
        {
            GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = this.buttonNext.gameObject;
        }
    }

    /// <summary>
    /// Clears the selected flag on every season node, flags the given one (if any), and rebuilds
    /// the team list for it.
    /// </summary>
    public void SelectSeason(GameEngineSnapScrollView scrollView, Transform panelSeasonNodes, 
        Transform panelTeamNodes, PanelSeasonSmallPreviewNode seasonNode)
    {
        foreach (Transform t in panelSeasonNodes)
        {
            t.GetComponent<PanelSeasonSmallPreviewNode>().selected = false;
        }

        if (seasonNode != null)
        {
            seasonNode.selected = true;
        }

        this.BuildTeamNodes(scrollView, panelTeamNodes, seasonNode);
    }

    public void OnLeftSeasonSelected(PanelSeasonSmallPreviewNode seasonNode)
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        this.leftSeasonSelected = seasonNode.seasonDefinition;
        this.SelectSeason
        (
            this.scrollViewTeamsLeft, this.panelSeasonNodesLeft, this.panelTeamNodesLeft, seasonNode
        );
        // Changing season drops the team choice and returns the team list to its first page.
        this.leftTeamSelected = null;
        this.scrollViewTeamsLeft.ScrollTo(0, false);
    }

    public void OnLeftTeamChanged(int index, Transform transform)
    {
        // A null transform means the page has no team node, for example in an empty list, so the
        // selection is cleared and the background is shown again.
        if (transform == null)
        {
            this.leftTeamSelected = null;
            this.teamSelectBackgroundLeft.gameObject.SetActive(true);
        }
        else
        {
            PanelEditTeamNode teamNode = transform.GetComponent<PanelEditTeamNode>();
            this.leftTeamSelected = teamNode.teamDefinition;
            this.teamSelectBackgroundLeft.gameObject.SetActive(false);
            // The fields are loaded first, then the sliders are moved to the team's colors, then
            // the preview character is recolored.
            this.UpdateTeamData();
            this.UpdateSliders();
            this.UpdateColors();
        }

        this.VerifySelection();
    }

    public override void OnMenuClosed()
    {
        base.OnMenuClosed();
        this.characterPreview.gameObject.SetActive(false);
        this.photoRecorder.gameObject.SetActive(false);
    }

    public void OnNextClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        // Hands the chosen team to the profile as the home team of a non-demo match and records
        // this menu's object name as the menu to return to after the game.
        GameEngineSingleton<PlayerProfile>.Instance.selectedTeam1 = this.leftTeamSelected;
        GameEngineSingleton<PlayerProfile>.Instance.demo = false;
        GameEngineSingleton<PlayerProfile>.Instance.returnToMenuAfterGame = this.name;
        GameEngineSingleton<PlayerProfile>.Instance.homeMatch = true;

        this.SaveSelection();

        this.menuManager.ShowMenu(this.menuGameSettings, true);
    }

    /// <summary>
    /// Does nothing unless the photo or no-camera panel is open; otherwise it stops the recorder
    /// and returns to the detail panel.
    /// </summary>
    public void StopChangeLogo()
    {
        if (this.panelPhoto.gameObject.activeSelf || this.panelNoCam.gameObject.activeSelf)
        {
            this.photoRecorder.Stop();

            this.panelPhoto.gameObject.SetActive(false);
            this.panelNoCam.gameObject.SetActive(false);
            this.panelDetail.gameObject.SetActive(true);
            this.photoRecorder.gameObject.SetActive(false);
        }
    }

    public void OnBackClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        GameEngineSingleton<GameEngineStorage>.Instance.Save();
                
        // While a logo panel is open, Back only closes it and stays on this menu; otherwise the
        // selection is saved and the game-mode menu is shown.
        if (this.panelPhoto.gameObject.activeSelf || this.panelNoCam.gameObject.activeSelf)
        {
            this.StopChangeLogo();
        }
        else
        {
            this.SaveSelection();
            this.menuManager.ShowMenu(this.menuGameModeSelect, true);
        }
    }

    public void OnChangeLogoClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);

        this.panelDetail.gameObject.SetActive(false);
        // With a webcam, the recorder's camera renders into renderedLogoTexture, which is the
        // texture CaptureMaskedImage reads. Without one, only the no-camera panel is shown.
        if (GameEngineSingleton<GameEngineDevice>.Instance.HasWebCam())
        {
            this.panelPhoto.gameObject.SetActive(true);
            this.photoRecorder.gameObject.SetActive(true);
            this.photoRecorder.renderCamera.targetTexture = this.renderedLogoTexture;
            this.photoRecorder.Play();
        }
        else
        {
            this.panelNoCam.gameObject.SetActive(true);
        }
    }

    public void OnPhotoClicked()
    {
        // The frame is captured before the recorder is stopped, so the image comes from the live
        // render.
        this.CaptureMaskedImage();
        this.photoRecorder.Stop();

        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        this.StopChangeLogo();
    }

    /// <summary>
    /// Copies a 512 x 512 block from renderedLogoTexture into a PNG named after the team's no. For
    /// team no 12, that is persistentDataPath/logo_12.png. The team is then pointed at that file
    /// and the list node and detail logo are refreshed. Nothing happens when no team is selected.
    /// </summary>
    public void CaptureMaskedImage()
    {
        if (this.leftTeamSelected == null)
        {
            return;
        }

        // ReadPixels reads from the active render texture, so renderedLogoTexture must be made
        // active before the read and cleared afterwards.
        RenderTexture.active = this.renderedLogoTexture;
        Texture2D image = new Texture2D(512, 512, TextureFormat.ARGB32, false);
        image.ReadPixels(new Rect(0, 0, 512, 512), 0, 0);
        RenderTexture.active = null; //can help avoid errors 

        // encode texture into PNG
        byte[] bytes = image.EncodeToPNG();
        // The temporary texture is destroyed once its PNG bytes exist, so repeated captures do not
        // accumulate textures.
        GameObject.Destroy(image);

        // save image
        System.IO.File.WriteAllBytes
        (
            Application.persistentDataPath + "/" + "logo_" + this.leftTeamSelected.no + ".png", bytes
        );

        this.leftTeamSelected.SetSpritePath(Application.persistentDataPath + "/" + "logo_" + this.leftTeamSelected.no + ".png");

        // update label
        this.UpdateTeamNode();

        this.imageDetailedLogo.sprite = this.leftTeamSelected.logo;
    }

    public void OnHomeClicked()
    {
        this.StopChangeLogo();
        // The selection is written into the plist before Save runs, so both keys are included in
        // that save.
        this.SaveSelection();

        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        GameEngineSingleton<GameEngineStorage>.Instance.Save();

        this.menuManager.ShowMenu(this.menuGameModeSelect, true);
    }

    public void OnOptionsClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
    }

    /// <summary>
    /// A missing season is stored as an empty name and a missing team as -1, which OnMenuShow reads
    /// back as no saved choice.
    /// </summary>
    public void SaveSelection()
    {
        GameEngineSingleton<GameEngineStorage>.Instance.plist.setString
        (
            this.storageKey + "_LeftSeason", this.leftSeasonSelected == null ? string.Empty : this.leftSeasonSelected.seasonName);

        GameEngineSingleton<GameEngineStorage>.Instance.plist.setInt
        (
            this.storageKey + "_LeftTeam", this.leftTeamSelected == null ? -1 : this.leftTeamSelected.no
        );
    }

    /// <summary>
    /// Moves the season selection by delta nodes, for example -1 or +1 from a directional input.
    /// </summary>
    public void SelectSeasonLeft(int delta)
    {
        this.SelectDeltaSeason(delta, this.leftSeasonSelected, this.panelSeasonNodesLeft, this.scrollViewSeasonsLeft);
    }

    /// <summary>
    /// Finds the node of the selected season by name, steps delta siblings from it, and then sends
    /// that node's Button a submit event. The button's onClick listener then runs
    /// OnLeftSeasonSelected exactly as a click would. For example, delta -1 on the first node gives
    /// toSelect -1, and the call returns without any change.
    /// </summary>
    public void SelectDeltaSeason(int delta, SeasonDefinition seasonSelected, 
        Transform panelSeasonNodes, GameEngineSnapScrollView scrollView)
    {
        Transform nodeSeason = null;

        if (seasonSelected != null)
        {
            foreach (Transform t in panelSeasonNodes)
            {
                if (t.GetComponent<PanelSeasonSmallPreviewNode>().seasonDefinition.name == seasonSelected.name)
                {
                    nodeSeason = t;
                    break;
                }
            }
        }

        if (nodeSeason == null)
        {
            return;
        }

        int nodeSelected = nodeSeason.GetSiblingIndex();
        int toSelect = nodeSelected + delta;

        // do not continue if we went out of bounds
        if (toSelect >= panelSeasonNodes.childCount || toSelect < 0)
        {
            return;
        }

        Transform nodeToSelect = panelSeasonNodes.GetChild(toSelect);

        // click on the next node
        if (nodeToSelect != null)
        {
            Button button = nodeToSelect.GetComponent<Button>();
            if (button != null)
            {
                // A submit event is used instead of calling OnLeftSeasonSelected directly, so the
                // button's own listener decides what selecting the node does.
                PointerEventData pointer = new PointerEventData(EventSystem.current);
                ExecuteEvents.Execute(button.gameObject, pointer, ExecuteEvents.submitHandler);
            }

            scrollView.EnsureVisible(nodeToSelect, false, false);
        }
    }

    public void FocusChild(GameEngineSnapScrollView scrollView)
    {
        Transform panel = null;
        TeamDefinition teamSelected = null;
        if (scrollView == this.scrollViewTeamsLeft)
        {
            teamSelected = this.leftTeamSelected;
            panel = this.panelTeamNodesLeft;
        }
        
        foreach (Transform t in panel)
        {
            if (t.GetComponent<PanelEditTeamNode>().teamDefinition.no == teamSelected.no)
            {
                PanelEditTeamNode teamNode = t.GetComponent<PanelEditTeamNode>();
                break;
            }
        }
    }

    /// <summary>
    /// Finds the list node whose team has the same no as leftTeamSelected and assigns that node's
    /// teamDefinition again. leftTeamSelected must not be null here; every caller checks this
    /// first.
    /// </summary>
    public void UpdateTeamNode()
    {
        TeamDefinition teamSelected = this.leftTeamSelected;
        Transform panel = this.panelTeamNodesLeft;

        foreach (Transform t in panel)
        {
            if (t.GetComponent<PanelEditTeamNode>().teamDefinition.no == teamSelected.no)
            {
                PanelEditTeamNode teamNode = t.GetComponent<PanelEditTeamNode>();
                teamNode.teamDefinition = teamNode.teamDefinition;
                break;
            }
        }
    }

    public void OnTeamNameEdited()
    {
        if (this.leftTeamSelected == null)
        {
            return;
        }

        this.leftTeamSelected.nameTeam = this.inputTeamName.text;
        this.UpdateTeamNode();
    }

    public void OnTeamShortNameEdited()
    {
        if (this.leftTeamSelected == null)
        {
            return;
        }

        // Short names are stored upper-cased whatever the user types.
        this.leftTeamSelected.nameShort = this.inputTeamShort.text.ToUpper();
        this.UpdateTeamNode();
    }

    /// <summary>
    /// Recolors one mesh part of the preview character; part is an index taken from GetPartIndex.
    /// </summary>
    public void ApplyColor(int part, Color32 color)
    {
        this.animatedCharacter.GetComponent<GameEngineAnimatedCharacterMeshUVColorizer>().ModifyColor(part, 0, color, true);
    }

    /// <summary>
    /// Moves each slider to the palette index whose color equals the team's color, and the last
    /// match wins. A color that is not in colorArray leaves that slider where it was.
    /// leftTeamSelected must be non-null.
    /// </summary>
    public void UpdateSliders()
    {
        for (int i = 0; i < this.colorArray.Length; ++i)
        {
            if (this.colorArray[i] == this.leftTeamSelected.colPants1)
            {
                this.sliderPantsColor.value = i;
            }
            if (this.colorArray[i] == this.leftTeamSelected.colSocks1)
            {
                this.sliderSocksColor.value = i;
            }
            if (this.colorArray[i] == this.leftTeamSelected.colShirt1)
            {
                this.sliderShirtColor.value = i;
            }
        }
    }

    /// <summary>
    /// The headband uses the shirt color, so only three team colors drive four parts.
    /// </summary>
    public void UpdateColors()
    {
        if (this.leftTeamSelected == null)
        {
            return;
        }

        this.ApplyColor(
            this.animatedCharacter.GetComponent<GameEngineAnimatedCharacterMeshUVColorizer>().GetPartIndex("Shirt"),   
            this.leftTeamSelected.colShirt1);
        this.ApplyColor(
            this.animatedCharacter.GetComponent<GameEngineAnimatedCharacterMeshUVColorizer>().GetPartIndex("Headband"),   
            this.leftTeamSelected.colShirt1);
        this.ApplyColor(
            this.animatedCharacter.GetComponent<GameEngineAnimatedCharacterMeshUVColorizer>().GetPartIndex("Pants"),   
            this.leftTeamSelected.colPants1);
        this.ApplyColor(
            this.animatedCharacter.GetComponent<GameEngineAnimatedCharacterMeshUVColorizer>().GetPartIndex("Socks"),   
            this.leftTeamSelected.colSocks1);
    }

    public Color32 GetColor32(int color)
    {
        return this.colorArray[color];
    }

    public void OnShirtColorChanged()
    {
        if (this.leftTeamSelected == null)
        {
            return;
        }

        // The slider value is truncated to an int index in 0..125, and the color stored on the
        // team is then shown on the preview character.
        this.leftTeamSelected.colShirt1 = this.GetColor32((int)this.sliderShirtColor.value);
        this.UpdateColors();
    }

    public void OnPantsColorChanged()
    {
        if (this.leftTeamSelected == null)
        {
            return;
        }

        this.leftTeamSelected.colPants1 = this.GetColor32((int)this.sliderPantsColor.value);
        this.UpdateColors();
    }

    public void OnSocksColorChanged()
    {
        if (this.leftTeamSelected == null)
        {
            return;
        }

        this.leftTeamSelected.colSocks1 = this.GetColor32((int)this.sliderSocksColor.value);
        this.UpdateColors();
    }

    public void UpdateTeamData()
    {
        this.inputTeamName.text = this.leftTeamSelected.nameTeam;
        this.inputTeamShort.text = this.leftTeamSelected.nameShort;
        this.imageDetailedLogo.sprite = this.leftTeamSelected.logo;
    }

    /// <summary>
    /// The sliders are zeroed first, so that after Revert any color that has no palette entry
    /// leaves its slider at index 0 instead of the previous team's position. The node, preview,
    /// sliders and fields are then refreshed from the reverted team.
    /// </summary>
    public void OnRevert()
    {
        if (this.leftTeamSelected == null)
        {
            return;
        }

        this.sliderPantsColor.value = 0;
        this.sliderShirtColor.value = 0;
        this.sliderSocksColor.value = 0; 

        this.leftTeamSelected.Revert();
        this.UpdateTeamNode();

        this.UpdateColors();
        this.UpdateSliders();
        this.UpdateTeamData();
    }
}
