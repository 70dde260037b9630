// Stand-in for the Android Native plugin's Google Play Games sign-in (GooglePlayConnection,
// GPConnectionState, GooglePlayConnectionResult): nobody is signed in. Connect ends, on a later frame,
// with a failed ActionConnectionResultReceived, and State stays disconnected.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GPConnectionState
{
	STATE_UNCONFIGURED,
	STATE_DISCONNECTED,
	STATE_CONNECTING,
	STATE_CONNECTED
}

public class GooglePlayConnectionResult
{
	public bool IsSuccess { get; internal set; }
}

public class GooglePlayConnection
{
	static readonly GooglePlayConnection instance = new GooglePlayConnection();

	public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;

	public static GooglePlayConnection Instance
	{
		get { return instance; }
	}

	public static GPConnectionState State
	{
		get { return GPConnectionState.STATE_DISCONNECTED; }
	}

	GooglePlayConnection()
	{
	}

	public void Connect()
	{
		GameServicesCallbacks.Post(() =>
		{
			if (ActionConnectionResultReceived != null)
				ActionConnectionResultReceived(new GooglePlayConnectionResult { IsSuccess = false });
		});
	}
}

// The plugin's hidden listener object: a hidden GameObject whose Update delivers the sign-in answer,
// never on the frame Connect was called.
internal class GameServicesCallbacks : MonoBehaviour
{
	static GameServicesCallbacks instance;
	static readonly List<KeyValuePair<int, Action>> pending = new List<KeyValuePair<int, Action>>();

	internal static void Post(Action callback)
	{
		if (instance == null)
		{
			GameObject go = new GameObject("GooglePlayConnectionListener");
			go.hideFlags = HideFlags.HideAndDontSave;
			DontDestroyOnLoad(go);
			instance = go.AddComponent<GameServicesCallbacks>();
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
