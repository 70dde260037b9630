// Stand-in for the Facebook SDK for Unity's result interfaces (IResult, ILoginResult, IGraphResult,
// IShareResult) and AccessToken. One result class serves every call: a cancelled
// login, an error, or a test's login.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public interface IResult
	{
		string Error { get; }
		IDictionary<string, object> ResultDictionary { get; }
		string RawResult { get; }
		bool Cancelled { get; }
	}

	public interface ILoginResult : IResult
	{
		AccessToken AccessToken { get; }
	}

	public interface IGraphResult : IResult
	{
		IList<object> ResultList { get; }
		Texture2D Texture { get; }
	}

	public interface IShareResult : IResult
	{
		string PostId { get; }
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }

		public string UserId { get; private set; }
		public string TokenString { get; private set; }
		public IEnumerable<string> Permissions { get; private set; }
		public DateTime ExpirationTime { get; private set; }

		internal AccessToken(string userId)
		{
			UserId = userId;
			TokenString = "test-token-" + userId;
			Permissions = new List<string>();
			ExpirationTime = DateTime.UtcNow.AddDays(60);
		}
	}

	internal class FacebookResult : ILoginResult, IGraphResult, IShareResult
	{
		public string Error { get; private set; }
		public IDictionary<string, object> ResultDictionary { get; private set; }
		public string RawResult { get; private set; }
		public bool Cancelled { get; private set; }
		public AccessToken AccessToken { get; private set; }
		public IList<object> ResultList { get { return null; } }
		public Texture2D Texture { get { return null; } }
		public string PostId { get { return null; } }

		internal static FacebookResult Cancel()
		{
			return new FacebookResult
			{
				Cancelled = true,
				RawResult = "{\"cancelled\":true}",
				ResultDictionary = new Dictionary<string, object> { { "cancelled", true } }
			};
		}

		internal static FacebookResult Fail(string error)
		{
			return new FacebookResult
			{
				Error = error,
				RawResult = "{\"error\":\"" + error + "\"}",
				ResultDictionary = new Dictionary<string, object> { { "error", error } }
			};
		}

		internal static FacebookResult LoggedIn(AccessToken token)
		{
			return new FacebookResult
			{
				AccessToken = token,
				RawResult = "{\"user_id\":\"" + token.UserId + "\"}",
				ResultDictionary = new Dictionary<string, object> { { "user_id", token.UserId } }
			};
		}
	}
}
