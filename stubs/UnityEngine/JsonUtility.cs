// Stand-in for Unity's JsonUtility (UnityEngine), for running the game's scripts outside Unity.
using System;
using System.Text.Json;

namespace UnityEngine
{
	public static class JsonUtility
	{
		static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json))
				return null;
			return JsonSerializer.Deserialize(json, type, options);
		}
	}
}
