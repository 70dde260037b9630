// Stand-in for the Android Native plugin's Google Play Games sign-in (GooglePlayConnection,
// GPConnectionState, GooglePlayConnectionResult): nobody is signed in. Connect ends, on a later frame,
// with a failed ActionConnectionResultReceived, and State stays disconnected.
using StandIns;
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GPConnectionState
{
	STATE_DISCONNECTED,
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
		SdkCallbacks.Post(() =>
		{
			if (ActionConnectionResultReceived != null)
				ActionConnectionResultReceived(new GooglePlayConnectionResult { IsSuccess = false });
		});
	}
}
