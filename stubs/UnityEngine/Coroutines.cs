// Stand-in for Unity's coroutine machinery: Coroutine and the yield instructions a coroutine can wait on.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Base of what a coroutine yields. A subclass that waits on something else overrides KeepWaiting.</summary>
	public class YieldInstruction
	{
		/// <summary>Checked once a frame (after Update); the coroutine goes on when it turns false.</summary>
		internal virtual bool KeepWaiting => false;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;

		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	/// <summary>A wait written in script: the coroutine is held while keepWaiting is true (checked once a frame).</summary>
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public virtual void Reset() { }
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> m_Predicate;

		public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }

		public override bool keepWaiting => !m_Predicate();
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> m_Predicate;

		public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }

		public override bool keepWaiting => m_Predicate();
	}

	/// <summary>A running coroutine: a stack of IEnumerators (a yielded IEnumerator runs nested) and what it waits on.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal enum Phase { Fixed, Update, EndOfFrame }

		internal readonly MonoBehaviour m_Owner;
		internal readonly IEnumerator m_Routine;
		internal readonly string m_MethodName;
		internal bool m_Done;
		readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		object m_Wait;
		float m_Until;
		int m_YieldFrame, m_YieldFixedStep;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			m_Owner = owner;
			m_Routine = routine;
			m_MethodName = methodName;
			m_Stack.Push(routine);
		}

		internal override bool KeepWaiting => !m_Done;

		internal void Stop()
		{
			m_Done = true;
		}

		internal bool IsReady(Phase phase)
		{
			switch (m_Wait)
			{
				case WaitForEndOfFrame _:
					return phase == Phase.EndOfFrame;
				case WaitForFixedUpdate _:
					return phase == Phase.Fixed && EngineLoop.s_FixedSteps > m_YieldFixedStep;
				case WaitForSeconds _:
					return phase == Phase.Update && Time.frameCount > m_YieldFrame && Time.time >= m_Until;
				case Coroutine other:
					return phase == Phase.Update && other.m_Done;
				case YieldInstruction instruction:
					return phase == Phase.Update && Time.frameCount > m_YieldFrame && !instruction.KeepWaiting;
				default:
					return phase == Phase.Update && Time.frameCount > m_YieldFrame;
			}
		}

		/// <summary>Runs the coroutine up to its next yield; an exception ends it and is logged.</summary>
		internal void Resume()
		{
			while (!m_Done)
			{
				IEnumerator top = m_Stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					m_Done = true;
					return;
				}
				if (m_Done)
				{
					return;
				}
				if (!moved)
				{
					m_Stack.Pop();
					if (m_Stack.Count == 0)
					{
						m_Done = true;
					}
					continue;
				}
				object yielded = top.Current;
				if (yielded is IEnumerator nested)
				{
					m_Stack.Push(nested);
					continue;
				}
				m_Wait = yielded;
				m_YieldFrame = Time.frameCount;
				m_YieldFixedStep = EngineLoop.s_FixedSteps;
				if (yielded is WaitForSeconds wait)
				{
					m_Until = Time.time + wait.m_Seconds;
				}
				return;
			}
		}
	}
}
