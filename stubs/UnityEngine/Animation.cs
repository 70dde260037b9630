// Stand-in for Unity's animation types: Animator keeps its parameters, speed, controller and the last
// state Play'd; clips and controllers are plain assets; AnimationCurve evaluates its keys for real.
// No animation is played and no StateMachineBehaviour callback is raised: there is no state machine.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		private readonly Dictionary<string, int> intParams = new Dictionary<string, int>();
		private readonly Dictionary<string, bool> boolParams = new Dictionary<string, bool>();
		private readonly HashSet<string> triggers = new HashSet<string>();
		private string stateName = "";

		public float speed { get; set; } = 1f;
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		/// <summary>
		/// The trigger is only recorded: nothing here reads or clears it, whereas Unity resets a
		/// trigger when a transition consumes it.
		/// </summary>
		public void SetTrigger(string name)
		{
			triggers.Add(name);
		}

		public void SetBool(string name, bool value)
		{
			boolParams[name] = value;
		}

		public void SetInteger(string name, int value)
		{
			intParams[name] = value;
		}

		public int GetInteger(string name)
		{
			int value;
			intParams.TryGetValue(name, out value);
			return value;
		}

		public void Play(string stateName)
		{
			this.stateName = stateName ?? "";
		}

		/// <summary>
		/// layerIndex is ignored and the state is the name last passed to Play, unlike Unity, which
		/// reports the current state of the given layer.
		/// </summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo(stateName);
		}
	}

	public struct AnimatorStateInfo
	{
		private readonly string name;

		internal AnimatorStateInfo(string name)
		{
			this.name = name;
		}

		public bool IsName(string name)
		{
			return this.name != null && this.name == name;
		}

		// No state carries a tag here.
		public bool IsTag(string tag)
		{
			return false;
		}
	}

	public class RuntimeAnimatorController : Object
	{
	}

	public class AnimatorOverrideController : RuntimeAnimatorController
	{
		private readonly Dictionary<string, AnimationClip> overrides = new Dictionary<string, AnimationClip>();

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		public AnimationClip this[string name]
		{
			get
			{
				AnimationClip clip;
				overrides.TryGetValue(name, out clip);
				return clip;
			}
			set { overrides[name] = value; }
		}
	}

	public class AnimationClip : Object
	{
	}

	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}

		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}
	}

	public struct Keyframe
	{
		internal float time { get; set; }
		internal float value { get; set; }
		internal float inTangent { get; set; }
		internal float outTangent { get; set; }

		public Keyframe(float time, float value)
			: this(time, value, 0f, 0f)
		{
		}

		internal Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}
	}

	// Evaluate: clamped outside the keys, cubic Hermite between two keys using their tangents.
	public class AnimationCurve
	{
		internal Keyframe[] keys { get; set; }

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = keys ?? new Keyframe[0];
		}

		internal float Evaluate(float time)
		{
			if (keys == null || keys.Length == 0)
				return 0f;
			Keyframe first = keys[0];
			Keyframe last = keys[keys.Length - 1];
			if (time <= first.time)
				return first.value;
			if (time >= last.time)
				return last.value;
			for (int i = 0; i < keys.Length - 1; i++)
			{
				Keyframe a = keys[i];
				Keyframe b = keys[i + 1];
				if (time < a.time || time > b.time)
					continue;
				float dt = b.time - a.time;
				if (dt <= 0f)
					return b.value;
				float t = (time - a.time) / dt;
				float t2 = t * t;
				float t3 = t2 * t;
				float h00 = 2f * t3 - 3f * t2 + 1f;
				float h10 = t3 - 2f * t2 + t;
				float h01 = -2f * t3 + 3f * t2;
				float h11 = t3 - t2;
				return h00 * a.value + h10 * dt * a.outTangent + h01 * b.value + h11 * dt * b.inTangent;
			}
			return last.value;
		}
	}
}
