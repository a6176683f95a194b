// Stand-in for Unity's UnityEvent (UnityEngine.Events), for running the game's scripts outside Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	/// <summary>
	/// Reduces UnityEvent to two delegate lists that Invoke runs in turn. A persistent call here
	/// holds the delegate itself, where Unity serializes its target object and method name.
	/// </summary>
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public enum UnityEventCallState { Off = 0, RuntimeOnly = 2 }

	// One serialized call of a UnityEvent: what the scene wires in the inspector.
	[Serializable]
	public class PersistentCall
	{
		public Delegate call;
		public UnityEventCallState callState = UnityEventCallState.RuntimeOnly;
	}

	[Serializable]
	public abstract class UnityEventBase
	{
		[SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
		[NonSerialized] private List<Delegate> m_Runtime;

		private List<PersistentCall> Persistent => m_PersistentCalls ??= new List<PersistentCall>();
		private List<Delegate> Runtime => m_Runtime ??= new List<Delegate>();

		public int GetPersistentEventCount() => Persistent.Count;
		public string GetPersistentMethodName(int index) => Persistent[index].call?.Method.Name;
		public Object GetPersistentTarget(int index) => Persistent[index].call?.Target as Object;
		public void SetPersistentListenerState(int index, UnityEventCallState state) { Persistent[index].callState = state; }

		protected void AddPersistentCall(Delegate call) { Persistent.Add(new PersistentCall { call = call }); }
		protected void AddCall(Delegate call) { Runtime.Add(call); }

		// Persistent calls first (those switched Off are skipped), then the runtime listeners.
		protected List<Delegate> Calls()
		{
			List<Delegate> calls = new List<Delegate>();
			foreach (PersistentCall p in Persistent)
				if (p.callState != UnityEventCallState.Off && p.call != null) calls.Add(p.call);
			calls.AddRange(Runtime);
			return calls;
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) => AddCall(call);
		public void AddPersistentListener(UnityAction call) => AddPersistentCall(call);
		public void Invoke()
		{
			foreach (Delegate d in Calls()) ((UnityAction)d)();
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddPersistentListener(UnityAction<T0> call) => AddPersistentCall(call);
		public void Invoke(T0 arg0)
		{
			foreach (Delegate d in Calls()) ((UnityAction<T0>)d)(arg0);
		}
	}
}
