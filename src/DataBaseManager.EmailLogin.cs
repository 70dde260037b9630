/*
 * Handles sign-up, login, password reset and password change for email accounts stored in a
 * DynamoDB email table, and uploads statistics about paying users. Each public entry point first
 * checks connectivity, and most also check Constants.AWSSync. It then hands off to a private
 * helper that queries or loads the record asynchronously. Results reach the UI through
 * OnRVLoginResponse as a UserCustomLoginResponse value, or through OnEmailSent when a verification
 * link is resent. The signed-in email is kept in UserProfile.UserEmailId and in PlayerPrefs, where
 * "NA" means no one is signed in. Diagnostic logging through DebugLogs happens only for users who
 * are not Live.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Amazon;
using Amazon.CognitoIdentity;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DataModel;
using Amazon.Runtime;
using System.Linq;
using System;
using System.Security.Cryptography.X509Certificates;
using Amazon.DynamoDBv2.Model;

public partial class DataBaseManager : Singleton<DataBaseManager> {

	#region User Email Functions
	/// <summary>
	/// Queries the email table on its Email_Id key condition. If nothing matches, a new record is
	/// written with Verified 0, tied to the current UserProfile.uniqueId. If a row already exists,
	/// SignupSuccessfull is reported and nothing is written. A failed query reports
	/// ConnectionError.
	/// </summary>
	private void CheckIfEmailExistsHelper(Amazon.DynamoDBv2.Model.QueryRequest request , string emailId, string password){
		request.TableName = UserEmailTableName;

		// Single-valued condition
		var condition = "Email_Id = :v_emaiId";
		var attributeValue = new Dictionary<String, AttributeValue>();
		attributeValue.Add(":v_emaiId", new AttributeValue{S=emailId});

		request.KeyConditionExpression = condition;
		request.ExpressionAttributeValues =attributeValue;
		// With ScanIndexForward set to false, DynamoDB returns the matching items in descending
		// sort-key order.
		request.ScanIndexForward = false;

		_client.QueryAsync (request, delegate(AmazonServiceResult<Amazon.DynamoDBv2.Model.QueryRequest, Amazon.DynamoDBv2.Model.QueryResponse> result) {
			if (result.Exception == null) {
				var count = result.Response.Items.Count;
				if (count == 0) {
					InsertUserEmail (new UserEmailData (emailId, password, UserProfile.uniqueId, 0));
				} else {
					if (OnRVLoginResponse != null)
						OnRVLoginResponse (UserCustomLoginResponse.SignupSuccessfull);
				}
			} else {
				if (OnRVLoginResponse != null)
					OnRVLoginResponse (UserCustomLoginResponse.ConnectionError);
			}	
		}, null);
	}

	/// <summary>
	/// Copies the fields into a fresh UserEmailData and saves it through the DataModel context.
	/// When there is no internet, nothing is written and no response event fires. A save error
	/// reports ConnectionError. A successful save starts the verification-mail coroutine, which
	/// then reports the sign-up outcome.
	/// </summary>
	private void InsertUserEmail(UserEmailData emailData){
		if (UserProfile.instance.isInternetAvailable()) {
			var User = new UserEmailData{
				Unique_Id = emailData.Unique_Id,
				Email_Id = emailData.Email_Id,
				Password = emailData.Password,
				Verified = emailData.Verified
			};
			Context.SaveAsync (User, delegate(AmazonDynamoDBResult result) {
				if (result.Exception != null) {
					if(IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
						DebugLogs("InsertUserEmail PutItem", result.Exception.Message);
					if (OnRVLoginResponse != null)
						OnRVLoginResponse (UserCustomLoginResponse.ConnectionError);
				} else {
					StartCoroutine(SendVerificationLinkEmail(emailData.Email_Id));
				}
			});
		}
	}

	/// <summary>
	/// Raised only by SendVerificationLinkEmail, and only when it runs with isCalledFromResendLink
	/// set to true; the argument tells whether the mail request succeeded.
	/// </summary>
	public static event Action<bool> OnEmailSent;

	/// <summary>
	/// A coroutine that must be started with StartCoroutine because it yields on the web request.
	/// It posts the address as the "mailid" form field. A request counts as successful when there
	/// is no transport error and the reply, trimmed and lowercased, contains "true"; for example "
	/// TRUE\n" passes. A reply without "true" raises neither event. The flag decides which event
	/// gets the result: OnRVLoginResponse for sign-up, or OnEmailSent for a resend.
	/// </summary>
	public IEnumerator SendVerificationLinkEmail( string email , bool isCalledFromResendLink = false )
	{
		string url = "https://api.gamebackend.example/games2/fruitblast/gp_api/email.php";
		// Live users are sent to the live endpoint; every other user type keeps the default
		// endpoint set above.
		if (IpAddressManager.Instance.gameUserType == IpAddressManager.GameUser.Live) {
			url = "https://api.gamebackend.example/games/fruitblast/gp_api/email.php";
		}

		WWWForm sendForm = new WWWForm ();
		sendForm.AddField ("mailid", email);
		WWW www = new WWW (url, sendForm);
		yield return www;

		if (www.error == null) {
			if (www.text.Trim ().ToLower ().Contains ("true")) {
				if (!isCalledFromResendLink) {
					if (OnRVLoginResponse != null)
						OnRVLoginResponse (UserCustomLoginResponse.RequestSuccessfullyDone);	
				} else {
					if (OnEmailSent != null)
						OnEmailSent (true);
				}
			}
		} else {
			if (!isCalledFromResendLink) {
				if (OnRVLoginResponse != null)
					OnRVLoginResponse (UserCustomLoginResponse.ConnectionError);
			} else {
				if (OnEmailSent != null)
					OnEmailSent (false);
			}
		}
	}

	/// <summary>
	/// Starts a login. "NA" is the signed-out marker and never triggers a query. When offline, or
	/// when sync is disabled, nothing happens and no event fires.
	/// </summary>
	public void GetUserDataWithEmail(string emailId, string password){
		if (UserProfile.instance.isInternetAvailable() && Constants.AWSSync) {
			if (emailId != "NA")
				GetUserDataWithEmailHelper (new Amazon.DynamoDBv2.Model.QueryRequest (), emailId, password);
		}
	}

	private void GetUserDataWithEmailHelper(Amazon.DynamoDBv2.Model.QueryRequest request, string emailId, string password){
		request.TableName = UserEmailTableName;
		// Single-valued condition
		var condition = "Email_Id = :v_emaiId";
		var attributeValue = new Dictionary<String, AttributeValue>();
		attributeValue.Add(":v_emaiId", new AttributeValue{S=emailId});

		request.KeyConditionExpression = condition;
		request.ExpressionAttributeValues =attributeValue;
		request.ScanIndexForward = false;
		// Asks DynamoDB to include the total consumed capacity in the response.
		request.ReturnConsumedCapacity = Amazon.DynamoDBv2.ReturnConsumedCapacity.TOTAL;

		_client.QueryAsync (request, delegate(AmazonServiceResult<Amazon.DynamoDBv2.Model.QueryRequest, Amazon.DynamoDBv2.Model.QueryResponse> result) {
			if (result.Exception == null) {
				var count = result.Response.Items.Count;

				// Exactly one row is expected per email. Zero rows reports UserNotExists. More
				// than one row only logs (outside Live) and raises no event, so the caller gets no
				// reply.
				if (count == 0) {
					if (OnRVLoginResponse != null)
						OnRVLoginResponse (UserCustomLoginResponse.UserNotExists);
				} else if (count == 1) {
					foreach (Dictionary<string, AttributeValue> dic in result.Response.Items) {
						UserEmailData obj = new UserEmailData ();
						// Rebuilds the record from the raw attribute map and ignores any other
						// keys. Verified comes from the number attribute (N) through TryParseInt
						// with 0 as its argument; the other fields come from string attributes
						// (S).
						foreach (var kvp in dic) {
							if (kvp.Key == "Unique_Id") {
								obj.Unique_Id = kvp.Value.S;
							} else if (kvp.Key == "Email_Id") {
								obj.Email_Id = kvp.Value.S;
							} else if (kvp.Key == "Verified") {
								obj.Verified = kvp.Value.N.TryParseInt(0);
							} else if (kvp.Key == "Password") {
								obj.Password = kvp.Value.S;
							}
						}
						// The login proceeds only when the stored password string equals the one
						// entered and the record has Verified == 1. Otherwise WrongPassword or
						// VerificationNotDone is reported, and CheckIfFirstTimeLoginWithEmail is
						// not reached.
						if (obj.Password == password) {
							// do login after matching uinque ids

							if (obj.Verified == 1) {
								CheckIfFirstTimeLoginWithEmail (emailId, obj.Unique_Id);
							} else {
								if (OnRVLoginResponse != null)
									OnRVLoginResponse (UserCustomLoginResponse.VerificationNotDone);
							}
						} else {
							if (OnRVLoginResponse != null)
								OnRVLoginResponse (UserCustomLoginResponse.WrongPassword);
						}
					}
				} else {
					if(IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
						DebugLogs("Multiple Data Found", null);
				}
			} else {
				if (OnRVLoginResponse != null)
					OnRVLoginResponse (UserCustomLoginResponse.ConnectionError);
				if(IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
					DebugLogs("GetUserDataWithEmailHelper", result.Exception.Message);
			}
		}, null);
	}

	/// <summary>
	/// Completes a login. PreviousEmailId defaults to the current UserEmailId, so a device with no
	/// stored previous value is compared against whoever is signed in now. Both PlayerPrefs keys
	/// are overwritten with the new email. LoginSuccessfull fires before sync is enabled and before
	/// the profile data is requested.
	/// </summary>
	private void CheckIfFirstTimeLoginWithEmail(string emailId, string uniqueId){
		string previousEmailUsed = PlayerPrefs.GetString ("PreviousEmailId", UserProfile.UserEmailId);
		UserProfile.UserEmailId = emailId;
		PlayerPrefs.SetString("UserEmailId", UserProfile.UserEmailId );
		PlayerPrefs.SetString("PreviousEmailId", UserProfile.UserEmailId );
		if (OnRVLoginResponse != null)
			OnRVLoginResponse (UserCustomLoginResponse.LoginSuccessfull);

		EnableCommonSync (true, UserProfile.DefaultThresoldTime);


		if (previousEmailUsed != "NA" && previousEmailUsed != UserProfile.UserEmailId) {
			ResetOfferData ();
			ClearAllLists (uniqueId);
			RVLogout ();
		} else {
			PlayerPrefs.SetInt ("IsDefaultLogin", 1);
			shouldUpdateInAppData = true;
			shouldUpdateEmailUniqueId = true; 
		}

		GetUserProfileData (uniqueId);
	}

	public void UpdateUserEmailId(){
		if (Constants.AWSSync && UserProfile.instance.isInternetAvailable()) {
			UpdateUserEmailIdHelper (new Amazon.DynamoDBv2.Model.QueryRequest ());
		}
	}

	/// <summary>
	/// Loads the record using the signed-in email as the hash key and replaces its Unique_Id with
	/// this device's UserProfile.uniqueId. A missing record or a load error is silent. A save error
	/// is only logged outside Live.
	/// </summary>
	private void UpdateUserEmailIdHelper(Amazon.DynamoDBv2.Model.QueryRequest request){
		UserEmailData emailData = new UserEmailData ();
		Context.LoadAsync<UserEmailData> (UserProfile.UserEmailId, delegate(AmazonDynamoDBResult<UserEmailData> result) {
			if (result.Exception == null) {
				emailData = result.Result;

				if (emailData != null) {
					string unique_Id = UserProfile.uniqueId;
					emailData.Unique_Id = unique_Id;
					Context.SaveAsync (emailData, delegate(AmazonDynamoDBResult res) {
						if (res.Exception != null) {
							if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
								DebugLogs ("UpdateUserEmailIdHelper SaveAsync", res.Exception.Message);
						}
					});
				}
			}
		});
	}

	public void ForgotUserPassword(string emailId){
		if (Constants.AWSSync && UserProfile.instance.isInternetAvailable()) {
			ForgotUserPasswordHelper (new Amazon.DynamoDBv2.Model.QueryRequest (), emailId);
		}
	}

	/// <summary>
	/// Uses the same key query as login. Zero rows reports UserNotExists. One verified row starts
	/// the new-password mail; one unverified row reports VerificationNotDone. More than one row
	/// raises no event.
	/// </summary>
	private void ForgotUserPasswordHelper(Amazon.DynamoDBv2.Model.QueryRequest request, string emailId){
		request.TableName = UserEmailTableName;
		// Single-valued condition
		var condition = "Email_Id = :v_emaiId";
		var attributeValue = new Dictionary<String, AttributeValue>();
		attributeValue.Add(":v_emaiId", new AttributeValue{S=emailId});

		request.KeyConditionExpression = condition;
		request.ExpressionAttributeValues =attributeValue;
		request.ScanIndexForward = false;

		_client.QueryAsync (request, delegate(AmazonServiceResult<Amazon.DynamoDBv2.Model.QueryRequest, Amazon.DynamoDBv2.Model.QueryResponse> result) {
			if (result.Exception == null) {
				var count = result.Response.Items.Count;
				if (count == 0) {
					if (OnRVLoginResponse != null)
						OnRVLoginResponse (UserCustomLoginResponse.UserNotExists);
				} else if (count == 1) {
					foreach (Dictionary<string, AttributeValue> dic in result.Response.Items) {
						UserEmailData obj = new UserEmailData ();
						foreach (var kvp in dic) {
							if (kvp.Key == "Unique_Id") {
								obj.Unique_Id = kvp.Value.S;
							} else if (kvp.Key == "Email_Id") {
								obj.Email_Id = kvp.Value.S;
							} else if (kvp.Key == "Verified") {
								obj.Verified = kvp.Value.N.TryParseInt(0);
							} else if (kvp.Key == "Password") {
								obj.Password = kvp.Value.S;
							}
						}
						if (obj.Verified == 1) {
							StartCoroutine(SendNewPasswordEmail(emailId));
						} else {
							if (OnRVLoginResponse != null)
								OnRVLoginResponse (UserCustomLoginResponse.VerificationNotDone);	
						}
					}
				}
			} else {
				if (OnRVLoginResponse != null)
					OnRVLoginResponse (UserCustomLoginResponse.ConnectionError);
			}
		}, null);
	}

	/// <summary>
	/// Uses the same reply test as the verification mail. Here a reply without "true" reports
	/// ConnectionError, so every completed request raises exactly one event. Users who are not Live
	/// are switched to the alternate endpoint.
	/// </summary>
	public IEnumerator SendNewPasswordEmail( string email)
	{
		string url = "https://api.gamebackend.example/games/fruitblast/gp_api/forgotpsw.php";
		if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live) {
			url = "https://api.gamebackend.example/games2/fruitblast/gp_api/forgotpsw.php";
		}

		WWWForm sendForm = new WWWForm ();
		sendForm.AddField ("mailid", email);
		WWW www = new WWW (url, sendForm);
		yield return www;

		if (www.error == null) {
			if (www.text.Trim ().ToLower().Contains ("true")) {
				if (OnRVLoginResponse != null)
					OnRVLoginResponse (UserCustomLoginResponse.RequestSuccessfullyDone);
			} else {
				if (OnRVLoginResponse != null)
					OnRVLoginResponse (UserCustomLoginResponse.ConnectionError);
			}
		} else {
			if (OnRVLoginResponse != null)
				OnRVLoginResponse (UserCustomLoginResponse.ConnectionError);
		}
	}

	public void UpdateUserPassword(string oldpassword, string newpassword){
		if (Constants.AWSSync && UserProfile.instance.isInternetAvailable()) {
			UpdatePasswordHelper (new Amazon.DynamoDBv2.Model.QueryRequest (), oldpassword , newpassword );
		}
	}

	/// <summary>
	/// Loads the record keyed by the signed-in email. The new password is saved only when the old
	/// one matches the stored value exactly. RequestSuccessfullyDone fires only after the save
	/// completes. A missing record raises no event.
	/// </summary>
	private void UpdatePasswordHelper(Amazon.DynamoDBv2.Model.QueryRequest request, string oldpassword, string newpassword){
		UserEmailData emailData = new UserEmailData ();
		Context.LoadAsync<UserEmailData> (UserProfile.UserEmailId, delegate(AmazonDynamoDBResult<UserEmailData> result) {
			if (result.Exception == null) {
				emailData = result.Result;

				if (emailData != null) {
					if (emailData.Password == oldpassword) {
						emailData.Password = newpassword;
						Context.SaveAsync (emailData, delegate(AmazonDynamoDBResult res) {
							if (res.Exception != null) {
								if (OnRVLoginResponse != null)
									OnRVLoginResponse (UserCustomLoginResponse.ConnectionError);
								if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
									DebugLogs ("UpdatePasswordHelper SaveAsync", res.Exception.Message);
							} else {
								if (OnRVLoginResponse != null)
									OnRVLoginResponse (UserCustomLoginResponse.RequestSuccessfullyDone);
							}
						});
					} else {
						if (OnRVLoginResponse != null)
							OnRVLoginResponse (UserCustomLoginResponse.WrongPassword);
					}
				}
			} else {
				if (OnRVLoginResponse != null)
					OnRVLoginResponse (UserCustomLoginResponse.ConnectionError);
				if(IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
					DebugLogs("UpdatePasswordHelper LoadAsync", result.Exception.Message);
			}
		});
	}

	/// <summary>
	/// Signs out locally by writing the "NA" marker that the login and first-login checks look for.
	/// No remote record is changed.
	/// </summary>
	public void RVLogout(){
		UserProfile.UserEmailId = "NA";
		PlayerPrefs.SetString ("UserEmailId", UserProfile.UserEmailId);
	}
	#endregion

	#region PayingUserData



	/// <summary>
	/// Builds a full snapshot of the paying user and saves it under UserProfile.uniqueId. Every
	/// user type except "Normal" passes the gate.
	/// </summary>
	public void InsertPayingUserDara()
	{
		if (UserProfile.instance.isInternetAvailable() && UserProfile.instance.PayingUserType != "Normal") {
			// Each power field holds the current count, then "_", then the total used from
			// PlayerPrefs; for example, 3 owned and 5 used gives "3_5". The level-wide fields
			// aggregate over UserProfile.LevelDetails. The per-level shop and purchase counts come
			// from the entry whose LevelNo equals the last unlocked level.
			PayingUserData payingUserData = new PayingUserData () {
				Unique_Id = UserProfile.uniqueId,
				LastUnlockedLevel = UserProfile.LastUnlokedLevel,
				HammerPower = UserProfile.instance.GetPowerCount(1) + "_" + PlayerPrefs.GetInt("TotalPower1Used", 0),
				HorizontalStripe = UserProfile.instance.GetPowerCount(2) + "_" + PlayerPrefs.GetInt("TotalPower2Used", 0),		
				ShufflePower = UserProfile.instance.GetPowerCount(3) + "_" + PlayerPrefs.GetInt("TotalPower3Used", 0),		
				VerticleStripe = UserProfile.instance.GetPowerCount(4) + "_" + PlayerPrefs.GetInt("TotalPower4Used", 0), 			
				MovesPlusPower = UserProfile.instance.GetPowerCount(6) + "_" + PlayerPrefs.GetInt("TotalPower6Used", 0),
				RainbowPower = UserProfile.instance.GetPowerCount(7) + "_" + PlayerPrefs.GetInt("TotalPower7Used", 0),
				BombPower = UserProfile.instance.GetPowerCount(8) + "_" + PlayerPrefs.GetInt("TotalPower8Used", 0),
				TotalMultiRescueCount = UserProfile.LevelDetails.Sum(f => f.TotalMultiRescueCount),
				TotalRescueCount = UserProfile.LevelDetails.Sum(f => f.TotalRescueCount),
				UserType = UserProfile.instance.PayingUserType,
				FB_Id = FacebookManager.Instance.MeId,
				PlayingDay = UserProfile.instance.GetPlayingDay(),
				ShopOpenCount = UserProfile.GetShopOpenCount(),
				AdvertisingId = (string.IsNullOrEmpty(AdvertIdController.Instance.AdvertisingId)) ? "NA" : AdvertIdController.Instance.AdvertisingId,
				Version = UserProfile.instance.AppVersion,
				Session = SessionManager.Instance.SessionCount,
				DeviceInfo = UserProfile.instance.DeviceInfo,
				Platform =UserProfile.instance.PlatForm,
				MaxRetriesForAnyLevel = UserProfile.LevelDetails.Max(f => f.TotalLevelRetry),
				MaxSessionsForAnyLevel = UserProfile.LevelDetails.Max(f => f.EndSession - f.StartSession),
				LevelShopCount = UserProfile.LevelDetails.Find(f => f.LevelNo == UserProfile.LastUnlokedLevel).ShopOpenCount,
				LevelPurchaseCount = UserProfile.LevelDetails.Find(f => f.LevelNo == UserProfile.LastUnlokedLevel).PurchaseCount,
				TotalInAppCount = UserProfile.GetTotalInAppCount(),
				UpdatedDate = IpAddressManager.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd"),
				UpdatedDateTime = IpAddressManager.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss"),
				OfferId = UserOfferId.ToString()
			};

			// Fills in stats for the last unlocked level. LastLevelSession counts the sessions
			// since that level started; for example, SessionCount 12 and StartSession 9 gives 3. A
			// StartTime of "0" means no start was recorded, so the current server time is used.
			// When there is no level data, the fields are zeroed and stamped with the server time.
			LevelData data = UserProfile.instance.GetLevelData (UserProfile.LastUnlokedLevel);
			if(data != null) {
				payingUserData.LastLevelRetry = data.TotalLevelRetry;
				payingUserData.LastLevelSession = SessionManager.Instance.SessionCount - data.StartSession;
				if (data.StartTime != "0") {
					payingUserData.LastLevelStartDate = DateTime.Parse (data.StartTime).ToString("yyyy-MM-dd HH':'mm':'ss");
				} else {
					payingUserData.LastLevelStartDate = IpAddressManager.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss");
				}
			}else {
				payingUserData.LastLevelRetry = 0;
				payingUserData.LastLevelSession = 0;
				payingUserData.LastLevelStartDate = IpAddressManager.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss");
			}
			Context.SaveAsync (payingUserData, delegate(AmazonDynamoDBResult result) {
				if (result.Exception != null) {
					if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
						DebugLogs ("InsertPayingUserData", result.Exception.Message);
				}
			});
		}
	}

	/// <summary>
	/// This gate differs from the insert: every type except "NonPayer" passes. The record is loaded
	/// by uniqueId. If none exists, InsertPayingUserDara runs, and it skips "Normal" users, so a
	/// "Normal" user without a record gets nothing written. An existing record has every field
	/// recomputed the same way as the insert and is then saved back.
	/// </summary>
	public void UpdatePayingUserData(){
		if (Constants.AWSSync && UserProfile.instance.isInternetAvailable() && UserProfile.instance.PayingUserType != "NonPayer") {
			PayingUserData fetchedPayingUserData = new PayingUserData();
			Context.LoadAsync<PayingUserData> (UserProfile.uniqueId, delegate(AmazonDynamoDBResult<PayingUserData> result) {
				if (result.Exception == null) {
					fetchedPayingUserData = result.Result;
					if (fetchedPayingUserData == null) {
						InsertPayingUserDara ();
					} else {
						fetchedPayingUserData.Unique_Id = UserProfile.uniqueId;
						fetchedPayingUserData.LastUnlockedLevel = UserProfile.LastUnlokedLevel;
						fetchedPayingUserData.HammerPower = UserProfile.instance.GetPowerCount(1) + "_" + PlayerPrefs.GetInt("TotalPower1Used", 0);
						fetchedPayingUserData.HorizontalStripe = UserProfile.instance.GetPowerCount(2) + "_" + PlayerPrefs.GetInt("TotalPower2Used", 0);
						fetchedPayingUserData.ShufflePower = UserProfile.instance.GetPowerCount(3) + "_" + PlayerPrefs.GetInt("TotalPower3Used", 0);
						fetchedPayingUserData.VerticleStripe =UserProfile.instance.GetPowerCount(4) + "_" + PlayerPrefs.GetInt("TotalPower4Used", 0); 			
						fetchedPayingUserData.MovesPlusPower = UserProfile.instance.GetPowerCount(6) + "_" + PlayerPrefs.GetInt("TotalPower6Used", 0);
						fetchedPayingUserData.RainbowPower = UserProfile.instance.GetPowerCount(7) + "_" + PlayerPrefs.GetInt("TotalPower7Used", 0);
						fetchedPayingUserData.BombPower = UserProfile.instance.GetPowerCount(8) + "_" + PlayerPrefs.GetInt("TotalPower8Used", 0);
						fetchedPayingUserData.TotalMultiRescueCount = UserProfile.LevelDetails.Sum(f => f.TotalMultiRescueCount);
						fetchedPayingUserData.TotalRescueCount = UserProfile.LevelDetails.Sum(f => f.TotalRescueCount);
						fetchedPayingUserData.UserType = UserProfile.instance.PayingUserType;
						fetchedPayingUserData.FB_Id = FacebookManager.Instance.MeId;
						fetchedPayingUserData.PlayingDay = UserProfile.instance.GetPlayingDay();
						fetchedPayingUserData.ShopOpenCount = UserProfile.GetShopOpenCount();
						fetchedPayingUserData.AdvertisingId = (string.IsNullOrEmpty(AdvertIdController.Instance.AdvertisingId)) ? "NA" : AdvertIdController.Instance.AdvertisingId;
						fetchedPayingUserData.Version = UserProfile.instance.AppVersion;
						fetchedPayingUserData.Session = SessionManager.Instance.SessionCount;
						fetchedPayingUserData.DeviceInfo = UserProfile.instance.DeviceInfo;
						fetchedPayingUserData.Platform = UserProfile.instance.PlatForm;
						fetchedPayingUserData.OfferId = UserOfferId.ToString ();
						fetchedPayingUserData.MaxRetriesForAnyLevel = UserProfile.LevelDetails.Max(f => f.TotalLevelRetry);
						fetchedPayingUserData.MaxSessionsForAnyLevel = UserProfile.LevelDetails.Max(f => f.EndSession - f.StartSession);
						fetchedPayingUserData.LevelPurchaseCount = UserProfile.LevelDetails.Find(f => f.LevelNo == UserProfile.LastUnlokedLevel).PurchaseCount;
						fetchedPayingUserData.LevelShopCount = UserProfile.LevelDetails.Find(f => f.LevelNo == UserProfile.LastUnlokedLevel).ShopOpenCount;
						fetchedPayingUserData.TotalInAppCount = UserProfile.GetTotalInAppCount();
						fetchedPayingUserData.UpdatedDate = IpAddressManager.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd");
						fetchedPayingUserData.UpdatedDateTime = IpAddressManager.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss");

						// Uses the same last-level rules as the insert: the session difference,
						// "0" as the marker for no start time, and zeros plus server time when the
						// level has no data.
						LevelData data = UserProfile.instance.GetLevelData (UserProfile.LastUnlokedLevel);
						if(data != null) {
							fetchedPayingUserData.LastLevelRetry = data.TotalLevelRetry;
							fetchedPayingUserData.LastLevelSession = SessionManager.Instance.SessionCount - data.StartSession;
							if (data.StartTime != "0") {
								fetchedPayingUserData.LastLevelStartDate = DateTime.Parse (data.StartTime).ToString("yyyy-MM-dd HH':'mm':'ss");
							} else {
								fetchedPayingUserData.LastLevelStartDate = IpAddressManager.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss");
							}
						}else {
							fetchedPayingUserData.LastLevelRetry = 0;
							fetchedPayingUserData.LastLevelSession = 0;
							fetchedPayingUserData.LastLevelStartDate = IpAddressManager.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss");
						}
						// Save errors are only logged outside Live, and no response event is
						// raised for paying-user data.
						Context.SaveAsync (fetchedPayingUserData, delegate(AmazonDynamoDBResult res) {
							if (res.Exception != null) {
								if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
									DebugLogs ("UpdatePayingUserData SaveAsync", res.Exception.Message);
							}
						});
					}
				} else {
					if(IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
						DebugLogs("UpdatePayingUserData LoadAsync", result.Exception.Message);
				}
			});
		}
	}
	#endregion

}
