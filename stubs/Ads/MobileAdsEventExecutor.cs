// Stand-in for the Google Mobile Ads Unity plugin's MobileAdsEventExecutor: a hidden GameObject
// whose Update raises the ad events, never on the frame the call was made.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Common
{
	internal class MobileAdsEventExecutor : MonoBehaviour
	{
		static MobileAdsEventExecutor instance;
		static readonly List<KeyValuePair<int, Action>> pending = new List<KeyValuePair<int, Action>>();

		internal static void ExecuteInUpdate(Action action)
		{
			if (instance == null)
			{
				GameObject go = new GameObject("MobileAdsMainThreadExecuter");
				go.hideFlags = HideFlags.HideAndDontSave;
				DontDestroyOnLoad(go);
				instance = go.AddComponent<MobileAdsEventExecutor>();
			}
			pending.Add(new KeyValuePair<int, Action>(Time.frameCount, action));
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
			foreach (Action action in due)
			{
				try
				{
					action();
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
