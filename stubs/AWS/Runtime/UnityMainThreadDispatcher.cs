// Stand-in for the AWS SDK for Unity's main-thread dispatcher: a hidden GameObject whose Update
// hands every finished request's callback to the game, never on the frame the request was made.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Amazon.Runtime.Internal
{
	internal class UnityMainThreadDispatcher : MonoBehaviour
	{
		static UnityMainThreadDispatcher instance;
		static readonly List<KeyValuePair<int, Action>> pending = new List<KeyValuePair<int, Action>>();

		internal static void Post(Action callback)
		{
			if (instance == null)
			{
				GameObject go = new GameObject("AWSMainThreadDispatcher");
				go.hideFlags = HideFlags.HideAndDontSave;
				DontDestroyOnLoad(go);
				instance = go.AddComponent<UnityMainThreadDispatcher>();
			}
			pending.Add(new KeyValuePair<int, Action>(Time.frameCount, callback));
		}

		void Update()
		{
			List<Action> due = new List<Action>();
			for (int i = 0; i < pending.Count; i++)
			{
				if (pending[i].Key < Time.frameCount)
				{
					due.Add(pending[i].Value);
					pending.RemoveAt(i);
					i--;
				}
			}
			foreach (Action callback in due)
			{
				try
				{
					callback();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}

		void OnDestroy()
		{
			if (instance == this)
			{
				instance = null;
				pending.Clear();
			}
		}
	}
}
