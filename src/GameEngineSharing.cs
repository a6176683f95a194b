/*
 * Singleton sharing helper where ShareText has no body and ShareTexture2D only writes the texture
 * as shareImage.png under persistentDataPath, without using subject or text.
 */
using System.IO;
using UnityEngine;

[Prefab]
public class GameEngineSharing : GameEngineSingleton<GameEngineSharing>
{
	public RenderTexture rt;

	public bool IsSupported()
	{
		return true;
	}

	public void ShareText(string subject, string text)
	{
	}

	public void ShareTexture2D(string subject, string text, Texture2D texture)
	{
		string path = Path.Combine(Application.persistentDataPath, "shareImage.png");
		File.WriteAllBytes(path, texture.EncodeToPNG());
	}
}
