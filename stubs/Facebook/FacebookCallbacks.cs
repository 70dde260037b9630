// Stand-in for the Facebook SDK for Unity's hidden callback object: a hidden GameObject whose
// Update hands the SDK's answers to the game, never on the frame the call was made.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	internal class FacebookCallbacks : MonoBehaviour
	{
		static FacebookCallbacks instance;
		static readonly List<KeyValuePair<int, Action>> pending = new List<KeyValuePair<int, Action>>();

		internal static void Post(Action callback)
		{
			if (instance == null)
			{
				GameObject go = new GameObject("UnityFacebookSDKPlugin");
				go.hideFlags = HideFlags.HideAndDontSave;
				DontDestroyOnLoad(go);
				instance = go.AddComponent<FacebookCallbacks>();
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
