// Stand-in for the Facebook SDK for Unity (Facebook.Unity.FB): sign-in and social calls, with no
// Facebook to reach. Init completes; nobody is logged in, so a login ends cancelled (unless a test
// has called FB.TestLogIn); Graph and share calls answer with an error; app events are
// accepted and dropped. Callbacks come on a later frame, as the SDK's did.
using StandIns;
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public delegate void HideUnityDelegate(bool isUnityShown);

	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod
	{
		GET
	}

	public static class FB
	{
		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn
		{
			get { return AccessToken.CurrentAccessToken != null; }
		}

		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			SdkCallbacks.Post(() =>
			{
				IsInitialized = true;
				if (onInitComplete != null)
					onInitComplete();
			});
		}

		public static void ActivateApp()
		{
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			AccessToken token = AccessToken.CurrentAccessToken;
			Send(callback, token != null ? FacebookResult.LoggedIn(token) : FacebookResult.Cancel());
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			Send(callback, FacebookResult.Fail("Facebook Graph API is not reachable"));
		}

		public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
		{
			Send(callback, FacebookResult.Fail("Facebook sharing is not available"));
		}

		public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
		{
		}

		public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
		{
		}

		/// <summary>Test hook (no Facebook SDK counterpart): logs in the given user, as if a login had
		/// succeeded; later logins succeed with this token until LogOut. Only tests call it.</summary>
		public static void TestLogIn(string userId)
		{
			AccessToken.CurrentAccessToken = new AccessToken(userId);
		}

		static void Send<T>(FacebookDelegate<T> callback, FacebookResult result) where T : IResult
		{
			if (callback != null)
				SdkCallbacks.Post(() => callback((T)(IResult)result));
		}
	}
}
