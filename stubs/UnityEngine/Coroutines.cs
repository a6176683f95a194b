// Stand-in for Unity's coroutine and yield types (UnityEngine), for running the game's scripts outside Unity.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public class AsyncOperation : YieldInstruction
	{
		internal string sceneName;
		internal bool done;
		internal float m_Progress;

		public bool isDone { get { return done; } }
		public float progress { get { return m_Progress; } }
		public bool allowSceneActivation { get; set; } = true;

		internal void Complete()
		{
			done = true;
			m_Progress = 1f;
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitingFor;
		internal float resumeAt;
		internal int lastStepFrame;
		internal bool finished;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Push(routine);
		}

		internal bool Ready
		{
			get
			{
				if (finished || Time.frameCount <= lastStepFrame)
					return false;
				if (waitingFor is WaitForSeconds)
					return Time.time >= resumeAt;
				AsyncOperation op = waitingFor as AsyncOperation;
				if (op != null)
					return op.isDone;
				Coroutine other = waitingFor as Coroutine;
				if (other != null)
					return other.finished;
				return !(waitingFor is WaitForEndOfFrame);
			}
		}

		// Runs the routine (and the routines it yields) up to its next yield.
		internal void Step()
		{
			lastStepFrame = Time.frameCount;
			waitingFor = null;
			while (!finished) {
				if (stack.Count == 0) {
					finished = true;
					return;
				}
				IEnumerator top = stack.Peek();
				bool more;
				try {
					more = top.MoveNext();
				} catch (Exception e) {
					Debug.LogException(e, owner);
					finished = true;
					return;
				}
				if (finished)
					return;
				if (!more) {
					stack.Pop();
					continue;
				}
				object current = top.Current;
				IEnumerator nested = current as IEnumerator;
				if (nested != null) {
					stack.Push(nested);
					continue;
				}
				waitingFor = current;
				WaitForSeconds wait = current as WaitForSeconds;
				if (wait != null)
					resumeAt = Time.time + wait.m_Seconds;
				return;
			}
		}
	}
}
