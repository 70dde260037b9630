using Firebase;
using Firebase.Analytics;
using UnityEngine;

/// <summary>
/// Starts Firebase when it is switched on and gives it the player's id.
/// </summary>
public class FirebaseHandler : Singleton<FirebaseHandler>
{
	private bool isFirebaseReady;
	private string pendingUserId;

	void Start()
	{
		if (Constants.isFirebaseEnable)
		{
			FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
			{
				isFirebaseReady = task.Result == DependencyStatus.Available;
				if (!isFirebaseReady)
				{
					Debug.Log("Firebase: dependencies not available: " + task.Result);
				}
				else if (!string.IsNullOrEmpty(pendingUserId))
				{
					FirebaseAnalytics.SetUserId(pendingUserId);
				}
			});
		}
	}

	/// <summary>
	/// Sets the player's id on Firebase Analytics; an id given before Firebase is ready is set
	/// once it is.
	/// </summary>
	public void Firebase_setUserId(string userId)
	{
		if (Constants.isFirebaseEnable)
		{
			if (isFirebaseReady)
			{
				FirebaseAnalytics.SetUserId(userId);
			}
			else
			{
				pendingUserId = userId;
			}
		}
	}
}
