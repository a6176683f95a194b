using System.IO;
using UnityEngine;

/// <summary>
/// A team. The team editor's changes (names, kit 1, logo) are kept in storage under the asset name
/// and win over the definition's own values until Revert.
/// </summary>
[System.Serializable]
public class TeamDefinition : ScriptableObject {
	[Header("Team data")]
	public int no;
	public bool isWoman;
	public int offense;
	public int defense;
	public float winFactor;
	public int videosToUnlockSeason;
	public int videosToUnlockQuickGame;

	[SerializeField] private string nameTeam_;
	[SerializeField] private string nameShort_;
	[SerializeField] private Sprite logo_;
	[SerializeField] private Color colShirt1_;
	[SerializeField] private Color colPants1_;
	[SerializeField] private Color colSocks1_;
	public Color colShirt2;
	public Color colPants2;
	public Color colSocks2;

	// Season table, filled by SeasonManager
	[System.NonSerialized] public int points;
	[System.NonSerialized] public int games;
	[System.NonSerialized] public int won;
	[System.NonSerialized] public int lost;
	[System.NonSerialized] public int rankRelative;

	[System.NonSerialized] private Sprite loadedLogo_;
	[System.NonSerialized] private string loadedLogoPath_;

	private GameEnginePropertyList plist {
		get {
			return GameEngineSingleton<GameEngineStorage>.Instance.plist;
		}
	}

	public string nameTeam {
		get { return plist.getString(name + ".NameTeam", nameTeam_); }
		set { plist.setString(name + ".NameTeam", value); }
	}

	public string nameShort {
		get { return plist.getString(name + ".NameShort", nameShort_); }
		set { plist.setString(name + ".NameShort", value); }
	}

	public Color colShirt1 {
		get { return LoadColor("ColShirt1", colShirt1_); }
		set { SaveColor("ColShirt1", value); }
	}

	public Color colPants1 {
		get { return LoadColor("ColPants1", colPants1_); }
		set { SaveColor("ColPants1", value); }
	}

	public Color colSocks1 {
		get { return LoadColor("ColSocks1", colSocks1_); }
		set { SaveColor("ColSocks1", value); }
	}

	/// <summary>
	/// The PNG set by SetSpritePath, read once per path; the definition's own logo otherwise.
	/// </summary>
	public Sprite logo {
		get {
			string path = plist.getString(name + ".Logo", null);
			if (string.IsNullOrEmpty(path) || !File.Exists(path)) {
				return logo_;
			}
			if (loadedLogo_ == null || loadedLogoPath_ != path) {
				Texture2D texture = new Texture2D(2, 2);
				texture.LoadImage(File.ReadAllBytes(path));
				loadedLogo_ = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
				loadedLogoPath_ = path;
			}
			return loadedLogo_;
		}
	}

	public void SetSpritePath(string path) {
		plist.setString(name + ".Logo", path);
		loadedLogoPath_ = null;
	}

	public void Revert() {
		plist.Remove(name + ".NameTeam");
		plist.Remove(name + ".NameShort");
		plist.Remove(name + ".ColShirt1");
		plist.Remove(name + ".ColPants1");
		plist.Remove(name + ".ColSocks1");
		plist.Remove(name + ".Logo");
		loadedLogo_ = null;
		loadedLogoPath_ = null;
	}

	// Colours are stored as their 8-bit channels "r,g,b,a", as the editor's palette gives them.
	private Color LoadColor(string key, Color own) {
		string value = plist.getString(name + "." + key, null);
		if (string.IsNullOrEmpty(value)) {
			return own;
		}
		string[] parts = value.Split(',');
		return new Color32(byte.Parse(parts[0]), byte.Parse(parts[1]), byte.Parse(parts[2]), byte.Parse(parts[3]));
	}

	private void SaveColor(string key, Color color) {
		Color32 c = color;
		plist.setString(name + "." + key, c.r + "," + c.g + "," + c.b + "," + c.a);
	}

	/// <summary>
	/// First alternative kit: kit 1 with shirt and pants swapped.
	/// </summary>
	public void CalcAlternativeColor1(ref Color pants, ref Color shirt, ref Color socks) {
		pants = colShirt1;
		shirt = colPants1;
		socks = colShirt1;
	}

	/// <summary>
	/// Second alternative kit: kit 2 with shirt and pants swapped.
	/// </summary>
	public void CalcAlternativeColor2(ref Color pants, ref Color shirt, ref Color socks) {
		pants = colShirt2;
		shirt = colPants2;
		socks = colShirt2;
	}

	/// <summary>
	/// The kit of a colour index: 0 and 1 kit 1 and 2, 2 and 3 the alternative kits; other indices leave the colours.
	/// </summary>
	public void CalcColor(int colorIndex, ref Color pants, ref Color shirt, ref Color socks) {
		if (colorIndex == 0) {
			pants = colPants1;
			shirt = colShirt1;
			socks = colSocks1;
		} else if (colorIndex == 1) {
			pants = colPants2;
			shirt = colShirt2;
			socks = colSocks2;
		} else if (colorIndex == 2) {
			CalcAlternativeColor1(ref pants, ref shirt, ref socks);
		} else if (colorIndex == 3) {
			CalcAlternativeColor2(ref pants, ref shirt, ref socks);
		}
	}

	private int videosWatched {
		get { return plist.getInt(name + ".VideosWatched", 0); }
	}

	/// <summary>
	/// Season play and quick/party play may each ask for a number of watched videos; one count
	/// serves both.
	/// </summary>
	public bool RequiresVideoWatchToUnlock(bool season, bool quickGame) {
		return (season && videosWatched < videosToUnlockSeason) || (quickGame && videosWatched < videosToUnlockQuickGame);
	}

	public void IncWatchedVideos() {
		plist.setInt(name + ".VideosWatched", videosWatched + 1);
	}
}
