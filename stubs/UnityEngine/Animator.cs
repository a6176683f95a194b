// Stand-in for Unity's Animator and its state machine (UnityEngine.Animator), for running the game's scripts outside Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// A controller asset: named states, each with a length, the state it moves on to when it ends, and its behaviours.
	public class RuntimeAnimatorController : Object
	{
		public List<AnimatorStateDefinition> states = new List<AnimatorStateDefinition>();
		public string defaultState;
	}

	[Serializable]
	public class AnimatorStateDefinition
	{
		public string name;
		public float length = 1;
		public string next;
		public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
	}

	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	public struct AnimatorStateInfo
	{
		internal int m_Hash;
		internal float m_NormalizedTime, m_Length;
		public int shortNameHash => m_Hash;
		public float normalizedTime => m_NormalizedTime;
		public float length => m_Length;
		public bool IsName(string name) => Animator.StringToHash(name) == m_Hash;
	}

	public class Avatar : Object { }
	public class Motion : Object { }
	public class AnimationClip : Motion { }

	/// <summary>
	/// Only UnscaledTime is declared here. Unity's enum also has Normal as 0 and a physics mode, so
	/// the default value here has no name.
	/// </summary>
	public enum AnimatorUpdateMode { UnscaledTime = 2 }

	public class Animator : Behaviour
	{
		[SerializeField] private RuntimeAnimatorController m_Controller;
		public Avatar avatar;
		public float speed = 1;
		public AnimatorUpdateMode updateMode;

		[NonSerialized] private RuntimeAnimatorController m_Built;
		[NonSerialized] private Dictionary<AnimatorStateDefinition, List<StateMachineBehaviour>> m_Behaviours;
		[NonSerialized] private AnimatorStateDefinition m_State, m_Pending;
		[NonSerialized] private bool m_Entered;
		[NonSerialized] private float m_Time, m_PendingTime;
		[NonSerialized] private Dictionary<string, bool> m_Bools;
		[NonSerialized] private Dictionary<string, int> m_Ints;
		[NonSerialized] private HashSet<string> m_Triggers;
		[NonSerialized] private Dictionary<int, float> m_LayerWeights;

		public RuntimeAnimatorController runtimeAnimatorController
		{
			get => m_Controller;
			set { m_Controller = value; m_Built = null; }
		}

		// The state machine is set up from the controller on first use: the default state, entered on the next update,
		// and this animator's own copies of the states' behaviours.
		private void Build()
		{
			if (m_Built == m_Controller && m_Behaviours != null) return;
			m_Built = m_Controller;
			m_Behaviours = new Dictionary<AnimatorStateDefinition, List<StateMachineBehaviour>>();
			m_Bools ??= new Dictionary<string, bool>();
			m_Ints ??= new Dictionary<string, int>();
			m_Triggers ??= new HashSet<string>();
			m_LayerWeights ??= new Dictionary<int, float>();
			m_State = null;
			m_Pending = null;
			m_Entered = false;
			m_Time = 0;
			if (m_Controller == null) return;
			foreach (AnimatorStateDefinition s in m_Controller.states)
			{
				List<StateMachineBehaviour> own = new List<StateMachineBehaviour>();
				if (s.behaviours != null)
					foreach (StateMachineBehaviour b in s.behaviours) if (b != null) own.Add(Instantiate(b));
				m_Behaviours[s] = own;
			}
			m_State = Find(m_Controller.defaultState) ?? (m_Controller.states.Count > 0 ? m_Controller.states[0] : null);
		}

		private AnimatorStateDefinition Find(string name)
		{
			if (m_Controller == null || name == null) return null;
			return m_Controller.states.Find(s => s.name == name);
		}

		private AnimatorStateInfo Info() => m_State == null ? default : new AnimatorStateInfo
		{
			m_Hash = StringToHash(m_State.name), m_NormalizedTime = m_Time, m_Length = m_State.length
		};

		private void Send(int message)
		{
			if (m_State == null) return;
			foreach (StateMachineBehaviour b in m_Behaviours[m_State].ToArray())
			{
				if (message == 0) b.OnStateEnter(this, Info(), 0);
				else if (message == 1) b.OnStateUpdate(this, Info(), 0);
				else b.OnStateExit(this, Info(), 0);
			}
		}

		private void MoveTo(AnimatorStateDefinition state, float normalizedTime)
		{
			if (m_Entered) Send(2);
			m_State = state;
			m_Time = normalizedTime;
			m_Entered = true;
			Send(0);
		}

		// One animator update: a pending Play or a trigger naming a state moves there (exit, then enter);
		// otherwise time grows and the state's behaviours are updated; a finished state with a next state moves on.
		internal override void StandInUpdate()
		{
			Build();
			if (m_State == null) return;
			// Here a trigger acts only when it names a state, and then it jumps straight to that
			// state. In Unity, triggers are parameters consumed by transitions. Triggers that name
			// no state simply stay set here.
			foreach (string trigger in m_Triggers)
			{
				AnimatorStateDefinition target = Find(trigger);
				if (target == null) continue;
				m_Triggers.Remove(trigger);
				if (m_Pending == null) { m_Pending = target; m_PendingTime = 0; }
				break;
			}
			if (m_Pending != null)
			{
				AnimatorStateDefinition target = m_Pending;
				m_Pending = null;
				MoveTo(target, m_PendingTime);
				return;
			}
			if (!m_Entered)
			{
				m_Entered = true;
				Send(0);
				return;
			}
			m_Time += m_State.length > 0 ? (updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * speed / m_State.length : float.PositiveInfinity;
			Send(1);
			if (m_State.next != null && m_Time >= 1)
			{
				AnimatorStateDefinition next = Find(m_State.next);
				if (next != null) MoveTo(next, 0);
			}
		}

		// True while the animator will change or call its behaviours by itself (Engine asks only while it is active and enabled).
		internal bool StandInBusy
		{
			get
			{
				if (m_Controller == null) return false;
				Build();
				if (m_State == null) return false;
				if (m_Pending != null || !m_Entered) return true;
				foreach (string trigger in m_Triggers) if (Find(trigger) != null) return true;
				return (m_State.next != null || m_Behaviours[m_State].Count > 0) && m_Time < 1;
			}
		}

		/// <summary>
		/// The layer argument is ignored, and an unknown state name is dropped without any message.
		/// </summary>
		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			Build();
			AnimatorStateDefinition target = Find(stateName);
			if (target == null) return;
			m_Pending = target;
			m_PendingTime = float.IsNegativeInfinity(normalizedTime) ? 0 : normalizedTime;
		}

		public void Rebind()
		{
			m_Built = null;
			m_Bools?.Clear();
			m_Ints?.Clear();
			m_Triggers?.Clear();
			m_LayerWeights?.Clear();
			Build();
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			Build();
			return Info();
		}

		/// <summary>
		/// Always false here, because this stub has no transitions. Unity reports true while a
		/// transition is blending.
		/// </summary>
		public bool IsInTransition(int layerIndex) => false;

		/// <summary>
		/// Bool parameters are stored, but nothing in this stub reads them, so unlike in Unity they
		/// drive no state change.
		/// </summary>
		public void SetBool(string name, bool value) { Build(); m_Bools[name] = value; }
		public void SetInteger(string name, int value) { Build(); m_Ints[name] = value; }
		public int GetInteger(string name) { Build(); return m_Ints.TryGetValue(name, out int v) ? v : 0; }
		public void SetTrigger(string name) { Build(); m_Triggers.Add(name); }
		public void ResetTrigger(string name) { Build(); m_Triggers.Remove(name); }
		public void SetLayerWeight(int layerIndex, float weight) { Build(); m_LayerWeights[layerIndex] = weight; }
		public float GetLayerWeight(int layerIndex) { Build(); return m_LayerWeights.TryGetValue(layerIndex, out float w) ? w : layerIndex == 0 ? 1 : 0; }

		// CRC-32 of the name, a stable hash as in Unity.
		public static int StringToHash(string name) => (int)Crc32.Compute(System.Text.Encoding.UTF8.GetBytes(name ?? ""));
	}
}
