// Stand-in for the hidden callback objects the SDKs keep in the scene (the AWS main-thread dispatcher,
// the Facebook, billing and game-services listeners, the Mobile Ads executor): a hidden GameObject
// whose Update hands each answer to the game, never on the frame the call was made.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace StandIns
{
	internal class SdkCallbacks : MonoBehaviour
	{
		static SdkCallbacks instance;
		static readonly List<KeyValuePair<int, Action>> pending = new List<KeyValuePair<int, Action>>();

		internal static void Post(Action callback)
		{
			if (instance == null)
			{
				GameObject go = new GameObject("SdkCallbacks");
				go.hideFlags = HideFlags.HideAndDontSave;
				DontDestroyOnLoad(go);
				instance = go.AddComponent<SdkCallbacks>();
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
