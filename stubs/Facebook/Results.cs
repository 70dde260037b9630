// Stand-in for the Facebook SDK for Unity's result interfaces (IResult, ILoginResult, IGraphResult,
// IShareResult) and AccessToken. One result class serves every call: a cancelled
// login, an error, or a test's login.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public interface IResult
	{
		string Error { get; }
		IDictionary<string, object> ResultDictionary { get; }
		bool Cancelled { get; }
	}

	public interface ILoginResult : IResult
	{
	}

	public interface IGraphResult : IResult
	{
		Texture2D Texture { get; }
	}

	public interface IShareResult : IResult
	{
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }

		public string UserId { get; private set; }

		internal AccessToken(string userId)
		{
			UserId = userId;
		}
	}

	internal class FacebookResult : ILoginResult, IGraphResult, IShareResult
	{
		public string Error { get; private set; }
		public IDictionary<string, object> ResultDictionary { get; private set; }
		public bool Cancelled { get; private set; }
		/// <summary>
		/// Texture is always null in this stub, whereas in the Facebook SDK a Graph call that
		/// answers with an image gives that image here as a texture.
		/// </summary>
		public Texture2D Texture { get { return null; } }

		internal static FacebookResult Cancel()
		{
			return new FacebookResult
			{
				Cancelled = true,
				ResultDictionary = new Dictionary<string, object> { { "cancelled", true } }
			};
		}

		internal static FacebookResult Fail(string error)
		{
			return new FacebookResult
			{
				Error = error,
				ResultDictionary = new Dictionary<string, object> { { "error", error } }
			};
		}

		internal static FacebookResult LoggedIn(AccessToken token)
		{
			return new FacebookResult
			{
				ResultDictionary = new Dictionary<string, object> { { "user_id", token.UserId } }
			};
		}
	}
}
