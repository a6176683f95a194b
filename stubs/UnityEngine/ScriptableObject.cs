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
			o.StandInWake();
			return o;
		}

		// A new asset (made or loaded) hears Awake, then OnEnable.
		internal void StandInWake()
		{
			Engine.Message(this, "Awake");
			Engine.Message(this, "OnEnable");
		}

		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
	}
}
