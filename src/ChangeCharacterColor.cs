using UnityEngine;

/// <summary>
/// Shows a team's kit on a preview character: colour index 0 and 1 are kit 1 and 2, 2 and 3 the
/// alternative kits. The next-kit button steps through them.
/// </summary>
public class ChangeCharacterColor : MonoBehaviour
{
	public GameEngineAnimatedCharacter character;

	public TeamDefinition teamDefinition;

	public int colorIndex;

	// texture side of the colorizer: 0 left / home, 1 right / away
	public int side;

	public void SetColor(int index)
	{
		colorIndex = index;

		Color colorPants = Color.black;
		Color colorSocks = Color.black;
		Color colorShirt = Color.black;

		teamDefinition.CalcColor(colorIndex, ref colorPants, ref colorShirt, ref colorSocks);

		GameEngineAnimatedCharacterMeshUVColorizer colorizer = character.GetComponent<GameEngineAnimatedCharacterMeshUVColorizer>();
		colorizer.ModifyColor(colorizer.GetPartIndex("Pants"), side, colorPants, false);
		colorizer.ModifyColor(colorizer.GetPartIndex("Socks"), side, colorSocks, false);
		colorizer.ModifyColor(colorizer.GetPartIndex("Shirt"), side, colorShirt, false);
		colorizer.ModifyColor(colorizer.GetPartIndex("Headband"), side, colorShirt, false);
		colorizer.ApplyTexture();
		colorizer.Colorize(colorizer.GetPartIndex("Pants"), side);
		colorizer.Colorize(colorizer.GetPartIndex("Socks"), side);
		colorizer.Colorize(colorizer.GetPartIndex("Shirt"), side);
		colorizer.Colorize(colorizer.GetPartIndex("Headband"), side);
	}

	public void OnNextColorClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click();
		SetColor((colorIndex + 1) % 4);
	}
}
