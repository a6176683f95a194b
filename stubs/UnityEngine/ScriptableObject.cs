// Stand-in for Unity's ScriptableObject (UnityEngine), for running the game's scripts outside Unity.
using System;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject o = (ScriptableObject)Create(type);
			o.name = "";
			Engine.Message(o, "Awake");
			Engine.Message(o, "OnEnable");
			return o;
		}

		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
	}
}
