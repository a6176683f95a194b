// Stand-in for Unity's Java bridge (UnityEngine.AndroidJavaClass), for running the game's scripts outside Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
	// The code that answers for a Java class: what the Android side of a plugin would do.
	public interface IJavaClass
	{
		object CallStatic(string method, object[] args);
	}
}

namespace UnityEngine
{
	public class AndroidJavaException : Exception
	{
		public AndroidJavaException(string message) : base(message) { }
	}

	public class AndroidJavaObject : IDisposable
	{
		internal readonly string className;

		internal AndroidJavaObject(string className) { this.className = className; }

		private object Call(string methodName, object[] args) => AndroidJavaClass.Find(className).CallStatic(methodName, args);

		public void CallStatic(string methodName, params object[] args) => Call(methodName, args);

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			object result = Call(methodName, args);
			if (result == null) return default;
			if (result is ReturnType r) return r;
			return (ReturnType)Convert.ChangeType(result, typeof(ReturnType), System.Globalization.CultureInfo.InvariantCulture);
		}

		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		internal static readonly Dictionary<string, StandIn.IJavaClass> registry = new Dictionary<string, StandIn.IJavaClass>();

		// Unity throws when the class is not found; here a class is found when a stand-in is registered for it.
		public AndroidJavaClass(string className) : base(className)
		{
			Find(className);
		}

		internal static StandIn.IJavaClass Find(string className)
		{
			if (!registry.TryGetValue(className, out StandIn.IJavaClass impl))
				throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
			return impl;
		}

		public static void Register(string javaClassName, StandIn.IJavaClass impl) { registry[javaClassName] = impl; }
	}
}
