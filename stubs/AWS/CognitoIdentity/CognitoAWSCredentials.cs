// Stand-in for the AWS SDK for Unity's Amazon.CognitoIdentity.CognitoAWSCredentials: gives this
// device a local identity id ("<region>:<guid>"), cached in PlayerPrefs per identity pool as the SDK
// cached it, until Clear forgets it. No network.
using System;
using Amazon.Runtime;
using StandIns;
using UnityEngine;

namespace Amazon.CognitoIdentity
{
	public delegate void AmazonCognitoIdentityCallback<T>(AmazonCognitoIdentityResult<T> result);

	public class AmazonCognitoIdentityResult<T>
	{
		public T Response { get; internal set; }
		public Exception Exception { get; internal set; }

		internal AmazonCognitoIdentityResult()
		{
		}
	}

	public class CognitoAWSCredentials : AWSCredentials
	{
		readonly string identityPoolId;
		readonly RegionEndpoint region;

		public CognitoAWSCredentials(string identityPoolId, RegionEndpoint region)
		{
			this.identityPoolId = identityPoolId;
			this.region = region;
		}

		string CacheKey
		{
			get { return "CognitoIdentity:IdentityId:" + identityPoolId; }
		}

		public string GetCachedIdentityId()
		{
			string id = PlayerPrefs.GetString(CacheKey, string.Empty);
			return string.IsNullOrEmpty(id) ? null : id;
		}

		public void Clear()
		{
			PlayerPrefs.DeleteKey(CacheKey);
		}

		public void GetIdentityIdAsync(AmazonCognitoIdentityCallback<string> callback, AsyncOptions options = null)
		{
			AmazonCognitoIdentityResult<string> result = new AmazonCognitoIdentityResult<string>();
			string id = GetCachedIdentityId();
			if (id == null)
			{
				id = region.systemName + ":" + Guid.NewGuid().ToString();
				PlayerPrefs.SetString(CacheKey, id);
			}
			result.Response = id;
			if (callback != null)
				SdkCallbacks.Post(() => callback(result));
		}
	}
}
