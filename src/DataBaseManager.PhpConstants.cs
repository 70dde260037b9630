/*
 * Pulls remote tuning values and offer data into local game state. The coroutine
 * FBGetAllConstantsValuesHelper downloads JSON rows of name and value, copies the names it
 * recognizes into PlayerPrefs or singletons, and passes banner names to DownloadBanner, which
 * fetches missing images from S3. SetUserOfferId starts the offer path: GetUserOfferData loads the
 * offer record by UserOfferId, rewrites matching in-app entries and calls LoadUserOfferData.
 * SetOfferCountdown turns a start date and a server time into a running TimerController.
 * ResetOfferData either ends the offer or, while a countdown was started, restarts it through
 * SetOfferTimeWithDelay half a second later.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Amazon;
using Amazon.CognitoIdentity;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.Model;
using Facebook.MiniJSON;
using UnityEngine;
using Amazon.DynamoDBv2.DataModel;
using Amazon.S3;
using Amazon.S3.Model;
using Amazon.Runtime;

#endregion

public partial class DataBaseManager : Singleton<DataBaseManager>
{
    // FB Constants functions

    #region PHP Constants
    
    IEnumerator FBGetAllConstantsValuesHelper() {
        // This coroutine must be run with StartCoroutine, since it yields on the request. The
        // request URL is FBDatabaseURL with the script name appended, so FBDatabaseURL must
        // already end with a path separator.
        string url = FBDatabaseURL + "get_fcb_constants.php";

        WWW www = new WWW(url);
        yield return www;
        // On a request error the coroutine ends without touching any stored value, so earlier
        // PlayerPrefs values stay in place.
        if (www.error == null) {
            // MiniJSON returns nested Dictionary and List objects. The casts here and below throw
            // InvalidCastException if the payload has a different shape, which ends the coroutine
            // partway through the rows.
            var jsonObject = (Dictionary<string, object>)Json.Deserialize(www.text);
            // A response without a "data" key is ignored. Rows are handled in order, so a name
            // that appears twice leaves the later row's value in PlayerPrefs.
            if (jsonObject.ContainsKey("data")) {
                var dataObj = (List<object>)jsonObject["data"];
                foreach (Dictionary<string, object> line in dataObj) {
                    // A new FBConstantsData is built for each row, so nothing carries over from
                    // one row to the next.
                    var fbConstData = new FBConstantsData();

                    // Each column of a row is itself a dictionary. Every inner value is assigned
                    // in turn, so the last inner entry of a column wins. Columns other than
                    // ConstantName and ConstantValue are read but never stored.
                    foreach (var element in line) {
                        var subLine = (Dictionary<string, object>)element.Value;
                        foreach (var subElement in subLine) {
                            switch (element.Key) {
                                case "ConstantName":
                                    fbConstData.ConstantName = subElement.Value.ToString();
                                    break;
                                case "ConstantValue":
                                    fbConstData.Value = subElement.Value.ToString();
                                    break;
                            }
                        }
                    }

                    // Session Duration | Time
                    if (fbConstData.ConstantName == FBConstants.Session_Duration.ToString()) {
                        // The names form one else-if chain, so a row sets at most one setting and
                        // unknown names are dropped without a log. For example, a row with
                        // ConstantName Session_Duration and ConstantValue "7" stores 7 under
                        // "SessionDuration". The second argument to TryParseInt differs from key
                        // to key.
                        PlayerPrefs.SetInt("SessionDuration", fbConstData.Value.TryParseInt(5));
                    }
                    // Banners
                    else if (fbConstData.ConstantName == FBConstants.BigBanner_Name.ToString()) {
                        // "NA" and empty values mean no banner, so nothing is downloaded.
                        // Otherwise ".png" is appended, and "promo" becomes a request for
                        // "promo.png".
                        if (!string.IsNullOrEmpty(fbConstData.Value) && fbConstData.Value != "NA") {
                            DownloadBanner(fbConstData.Value + ".png");
                        }
                    }
                    else if (fbConstData.ConstantName == FBConstants.SmallBanner_Name.ToString()) {
                        if (!string.IsNullOrEmpty(fbConstData.Value) && fbConstData.Value != "NA") {
                            // The small banner goes through the same DownloadBanner path as the
                            // big one and is told apart only by its file name.
                            DownloadBanner(fbConstData.Value + ".png");
                        }
                    }
                    // Ad Settings
                    else if (fbConstData.ConstantName == FBConstants.Ads_Min_Last_Unlocked_Level.ToString()) {
                        // This value is not stored in PlayerPrefs. It goes straight to
                        // AdMobController, so it applies only to the running session.
                        Singleton<AdMobController>.Instance.UpdateAdLastUnlockedLevel(
                            fbConstData.Value.TryParseInt(0));
                    }
                    // Retrying Logic Count: 10
                    else if (fbConstData.ConstantName == FBConstants.AvgRetry_LevelUpto_20.ToString()) {
                        // The AvgRetry keys below store one integer each under a PlayerPrefs key
                        // equal to the constant's name. Only the argument given to TryParseInt
                        // differs from key to key.
                        PlayerPrefs.SetInt("AvgRetry_LevelUpto_20", fbConstData.Value.TryParseInt(1));
                    }
                    else if (fbConstData.ConstantName == FBConstants.AvgRetry_LevelUpto_30.ToString()) {
                        PlayerPrefs.SetInt("AvgRetry_LevelUpto_30", fbConstData.Value.TryParseInt(2));
                    }
                    else if (fbConstData.ConstantName == FBConstants.AvgRetry_LevelUpto_40.ToString()) {
                        PlayerPrefs.SetInt("AvgRetry_LevelUpto_40", fbConstData.Value.TryParseInt(3));
                    }
                        
                    else if (fbConstData.ConstantName == FBConstants.AvgRetry_LevelUpto_60.ToString()) {
                        PlayerPrefs.SetInt("AvgRetry_LevelUpto_60", fbConstData.Value.TryParseInt(4));
                    }
                    else if (fbConstData.ConstantName == FBConstants.AvgRetry_LevelUpto_80.ToString()) {
                        PlayerPrefs.SetInt("AvgRetry_LevelUpto_80", fbConstData.Value.TryParseInt(4));
                    }
                    else if (fbConstData.ConstantName == FBConstants.AvgRetry_LevelUpto_100.ToString()) {
                        PlayerPrefs.SetInt("AvgRetry_LevelUpto_100", fbConstData.Value.TryParseInt(6));
                    }
                        
                    else if (fbConstData.ConstantName == FBConstants.AvgRetry_LevelUpto_120.ToString()) {
                        PlayerPrefs.SetInt("AvgRetry_LevelUpto_120", fbConstData.Value.TryParseInt(6));
                    }
                    else if (fbConstData.ConstantName == FBConstants.AvgRetry_LevelUpto_140.ToString()) {
                        PlayerPrefs.SetInt("AvgRetry_LevelUpto_140", fbConstData.Value.TryParseInt(6));
                    }
                    else if (fbConstData.ConstantName == FBConstants.AvgRetry_LevelUpto_160.ToString()) {
                        PlayerPrefs.SetInt("AvgRetry_LevelUpto_160", fbConstData.Value.TryParseInt(6));
                    }
                    else if (fbConstData.ConstantName == FBConstants.AvgRetry_LevelUpto_180.ToString()) {
                        PlayerPrefs.SetInt("AvgRetry_LevelUpto_180", fbConstData.Value.TryParseInt(6));
                    }

                    // Average Stars Reward 3 Parameters
                    else if (fbConstData.ConstantName == FBConstants.Star_1_Reward_Range.ToString()) {
                        // The three star reward ranges are stored as raw strings without any
                        // parsing, so any format check is left to the code that reads them.
                        PlayerPrefs.SetString("Star_1_Reward_Range", fbConstData.Value);
                    }
                    else if (fbConstData.ConstantName == FBConstants.Star_2_Reward_Range.ToString()) {
                        PlayerPrefs.SetString("Star_2_Reward_Range", fbConstData.Value);
                    }
                    else if (fbConstData.ConstantName == FBConstants.Star_3_Reward_Range.ToString()) {
                        PlayerPrefs.SetString("Star_3_Reward_Range", fbConstData.Value);
                    }
                    // Difficulty level
                    else if (fbConstData.ConstantName == FBConstants.Check_Level_Difficulty.ToString()) {
                        // Stored as an integer under the same name as the constant, in the same
                        // way as the retry keys.
                        PlayerPrefs.SetInt("Check_Level_Difficulty", fbConstData.Value.TryParseInt(1));
                    }
                    // Average objects required to be collected in level per range
                    else if (fbConstData.ConstantName == FBConstants.Level_20_to_25_Avg_Objective.ToString()) {
                        // The three objective keys cover level bands 20 to 25, 26 to 35 and 36 to
                        // 50, each stored under its own key.
                        PlayerPrefs.SetInt("Level_20_to_25_Avg_Objective", fbConstData.Value.TryParseInt(50));
                    }
                    else if (fbConstData.ConstantName == FBConstants.Level_26_to_35_Avg_Objective.ToString()) {
                        PlayerPrefs.SetInt("Level_26_to_35_Avg_Objective", fbConstData.Value.TryParseInt(40));
                    }
                    else if (fbConstData.ConstantName == FBConstants.Level_36_to_50_Avg_Objective.ToString()) {
                        PlayerPrefs.SetInt("Level_36_to_50_Avg_Objective", fbConstData.Value.TryParseInt(30));
                    }
                    // Free video watch counts in levels - Boost and Rescue
                    else if (fbConstData.ConstantName == FBConstants.LevelUpto_20_SPL_Video_Watch_Count.ToString()) {
                        // The value must hold two parts joined by an underscore. For "2_3", Boost
                        // gets 2 and Rescue gets 3. A value with no underscore gives a one-element
                        // array, and values[1] then throws IndexOutOfRangeException.
                        var values = fbConstData.Value.Split('_');
                        PlayerPrefs.SetInt("LevelUpto_20_SPL_Video_Watch_Count_Boost",
                            values[0].TryParseInt(0));
                        PlayerPrefs.SetInt("LevelUpto_20_SPL_Video_Watch_Count_Rescue",
                            values[1].TryParseInt(0));
                    }
                    else if (fbConstData.ConstantName == FBConstants.LevelUpto_40_SPL_Video_Watch_Count.ToString()) {
                        // Same two-part format as the band above: the first part is the Boost
                        // count and the second the Rescue count.
                        var values = fbConstData.Value.Split('_');
                        PlayerPrefs.SetInt("LevelUpto_40_SPL_Video_Watch_Count_Boost",
                            values[0].TryParseInt(0));
                        PlayerPrefs.SetInt("LevelUpto_40_SPL_Video_Watch_Count_Rescue",
                            values[1].TryParseInt(0));
                    }
                    else if (fbConstData.ConstantName == FBConstants.LevelUpto_60_SPL_Video_Watch_Count.ToString()) {
                        var values = fbConstData.Value.Split('_');
                        PlayerPrefs.SetInt("LevelUpto_60_SPL_Video_Watch_Count_Boost",
                            values[0].TryParseInt(0));
                        PlayerPrefs.SetInt("LevelUpto_60_SPL_Video_Watch_Count_Rescue",
                            values[1].TryParseInt(0));
                    }
                    else if (fbConstData.ConstantName == FBConstants.LevelUpto_80_SPL_Video_Watch_Count.ToString()) {
                        var values = fbConstData.Value.Split('_');
                        PlayerPrefs.SetInt("LevelUpto_80_SPL_Video_Watch_Count_Boost",
                            values[0].TryParseInt(0));
                        PlayerPrefs.SetInt("LevelUpto_80_SPL_Video_Watch_Count_Rescue",
                            values[1].TryParseInt(0));
                    }
                    else if (fbConstData.ConstantName == FBConstants.LevelUpto_100_SPL_Video_Watch_Count.ToString()) {
                        var values = fbConstData.Value.Split('_');
                        PlayerPrefs.SetInt("LevelUpto_100_SPL_Video_Watch_Count_Boost",
                            values[0].TryParseInt(0));
                        PlayerPrefs.SetInt("LevelUpto_100_SPL_Video_Watch_Count_Rescue",
                            values[1].TryParseInt(0));
                    }
                    else if (fbConstData.ConstantName == FBConstants.LevelUpto_120_SPL_Video_Watch_Count.ToString()) {
                        var values = fbConstData.Value.Split('_');
                        PlayerPrefs.SetInt("LevelUpto_120_SPL_Video_Watch_Count_Boost",
                            values[0].TryParseInt(0));
                        PlayerPrefs.SetInt("LevelUpto_120_SPL_Video_Watch_Count_Rescue",
                            values[1].TryParseInt(0));
                    }
                    else if (fbConstData.ConstantName == FBConstants.LevelUpto_140_SPL_Video_Watch_Count.ToString()) {
                        var values = fbConstData.Value.Split('_');
                        PlayerPrefs.SetInt("LevelUpto_140_SPL_Video_Watch_Count_Boost",
                            values[0].TryParseInt(0));
                        PlayerPrefs.SetInt("LevelUpto_140_SPL_Video_Watch_Count_Rescue",
                            values[1].TryParseInt(0));
                    }
                    else if (fbConstData.ConstantName == FBConstants.LevelUpto_160_SPL_Video_Watch_Count.ToString()) {
                        var values = fbConstData.Value.Split('_');
                        PlayerPrefs.SetInt("LevelUpto_160_SPL_Video_Watch_Count_Boost",
                            values[0].TryParseInt(0));
                        PlayerPrefs.SetInt("LevelUpto_160_SPL_Video_Watch_Count_Rescue",
                            values[1].TryParseInt(0));
                    }
                    else if (fbConstData.ConstantName == FBConstants.LevelUpto_180_SPL_Video_Watch_Count.ToString()) {
                        var values = fbConstData.Value.Split('_');
                        PlayerPrefs.SetInt("LevelUpto_180_SPL_Video_Watch_Count_Boost",
                            values[0].TryParseInt(0));
                        PlayerPrefs.SetInt("LevelUpto_180_SPL_Video_Watch_Count_Rescue",
                            values[1].TryParseInt(0));
                    }
                    
                    else if (fbConstData.ConstantName == FBConstants.LimitedOfferCapLimit.ToString()) {
                        // Stored as a single integer like the keys above; 21 is the number passed
                        // to TryParseInt here.
                        PlayerPrefs.SetInt("LimitedOfferCapLimit", fbConstData.Value.TryParseInt(21));
                    }
                    else if (fbConstData.ConstantName == FBConstants.AvgRetry_LevelUpto_20_Amazon.ToString()) {
                        // This group mirrors the plain AvgRetry keys under a suffixed name and
                        // uses the same TryParseInt arguments band by band. Which set is read is
                        // decided outside this method.
                        PlayerPrefs.SetInt("AvgRetry_LevelUpto_20_Amazon", fbConstData.Value.TryParseInt(1));
                    }
                    else if (fbConstData.ConstantName == FBConstants.AvgRetry_LevelUpto_30_Amazon.ToString()) {
                        PlayerPrefs.SetInt("AvgRetry_LevelUpto_30_Amazon", fbConstData.Value.TryParseInt(2));
                    }
                    else if (fbConstData.ConstantName == FBConstants.AvgRetry_LevelUpto_40_Amazon.ToString()) {
                        PlayerPrefs.SetInt("AvgRetry_LevelUpto_40_Amazon", fbConstData.Value.TryParseInt(3));
                    }
        
                    else if (fbConstData.ConstantName == FBConstants.AvgRetry_LevelUpto_60_Amazon.ToString()) {
                        PlayerPrefs.SetInt("AvgRetry_LevelUpto_60_Amazon", fbConstData.Value.TryParseInt(4));
                    }
                    else if (fbConstData.ConstantName == FBConstants.AvgRetry_LevelUpto_80_Amazon.ToString()) {
                        PlayerPrefs.SetInt("AvgRetry_LevelUpto_80_Amazon", fbConstData.Value.TryParseInt(4));
                    }
                    else if (fbConstData.ConstantName == FBConstants.AvgRetry_LevelUpto_100_Amazon.ToString()) {
                        PlayerPrefs.SetInt("AvgRetry_LevelUpto_100_Amazon", fbConstData.Value.TryParseInt(6));
                    }
        
                    else if (fbConstData.ConstantName == FBConstants.AvgRetry_LevelUpto_120_Amazon.ToString()) {
                        PlayerPrefs.SetInt("AvgRetry_LevelUpto_120_Amazon", fbConstData.Value.TryParseInt(6));
                    }
                    else if (fbConstData.ConstantName == FBConstants.AvgRetry_LevelUpto_140_Amazon.ToString()) {
                        PlayerPrefs.SetInt("AvgRetry_LevelUpto_140_Amazon", fbConstData.Value.TryParseInt(6));
                    }
                    else if (fbConstData.ConstantName == FBConstants.AvgRetry_LevelUpto_160_Amazon.ToString()) {
                        PlayerPrefs.SetInt("AvgRetry_LevelUpto_160_Amazon", fbConstData.Value.TryParseInt(6));
                    }
                    else if (fbConstData.ConstantName == FBConstants.AvgRetry_LevelUpto_180_Amazon.ToString()) {
                        PlayerPrefs.SetInt("AvgRetry_LevelUpto_180_Amazon", fbConstData.Value.TryParseInt(6));
                    }
                    
                    else if (fbConstData.ConstantName == FBConstants.AvgRetry_LevelUpto_20_Samsung.ToString()) {
                        // A second suffixed copy of the retry keys, again with the same per-band
                        // numbers as the plain set.
                        PlayerPrefs.SetInt("AvgRetry_LevelUpto_20_Samsung", fbConstData.Value.TryParseInt(1));
                    }
                    else if (fbConstData.ConstantName == FBConstants.AvgRetry_LevelUpto_30_Samsung.ToString()) {
                        PlayerPrefs.SetInt("AvgRetry_LevelUpto_30_Samsung", fbConstData.Value.TryParseInt(2));
                    }
                    else if (fbConstData.ConstantName == FBConstants.AvgRetry_LevelUpto_40_Samsung.ToString()) {
                        PlayerPrefs.SetInt("AvgRetry_LevelUpto_40_Samsung", fbConstData.Value.TryParseInt(3));
                    }
        
                    else if (fbConstData.ConstantName == FBConstants.AvgRetry_LevelUpto_60_Samsung.ToString()) {
                        PlayerPrefs.SetInt("AvgRetry_LevelUpto_60_Samsung", fbConstData.Value.TryParseInt(4));
                    }
                    else if (fbConstData.ConstantName == FBConstants.AvgRetry_LevelUpto_80_Samsung.ToString()) {
                        PlayerPrefs.SetInt("AvgRetry_LevelUpto_80_Samsung", fbConstData.Value.TryParseInt(4));
                    }
                    else if (fbConstData.ConstantName == FBConstants.AvgRetry_LevelUpto_100_Samsung.ToString()) {
                        PlayerPrefs.SetInt("AvgRetry_LevelUpto_100_Samsung", fbConstData.Value.TryParseInt(6));
                    }
        
                    else if (fbConstData.ConstantName == FBConstants.AvgRetry_LevelUpto_120_Samsung.ToString()) {
                        PlayerPrefs.SetInt("AvgRetry_LevelUpto_120_Samsung", fbConstData.Value.TryParseInt(6));
                    }
                    else if (fbConstData.ConstantName == FBConstants.AvgRetry_LevelUpto_140_Samsung.ToString()) {
                        PlayerPrefs.SetInt("AvgRetry_LevelUpto_140_Samsung", fbConstData.Value.TryParseInt(6));
                    }
                    else if (fbConstData.ConstantName == FBConstants.AvgRetry_LevelUpto_160_Samsung.ToString()) {
                        PlayerPrefs.SetInt("AvgRetry_LevelUpto_160_Samsung", fbConstData.Value.TryParseInt(6));
                    }
                    else if (fbConstData.ConstantName == FBConstants.AvgRetry_LevelUpto_180_Samsung.ToString()) {
                        PlayerPrefs.SetInt("AvgRetry_LevelUpto_180_Samsung", fbConstData.Value.TryParseInt(6));
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Compares versions by deleting the dots and comparing the integers left over. For example,
    /// "1.2.4" becomes 124 and a current "1.2.3" becomes 123, so the update screen flag is set. A
    /// part that fails to parse counts as 0. A null retrievedVersion does nothing, and the flag is
    /// only ever set to true here, never cleared.
    /// </summary>
    void CheckForGameUpdate(string retrievedVersion) {
        if (retrievedVersion != null) {
            int retrievedVersionInt = 0;
            int.TryParse(retrievedVersion.Replace(".", string.Empty), out retrievedVersionInt);

            int currentVersionInt = 0;
            int.TryParse(UserProfile.instance.AppVersion.Replace(".", string.Empty), out currentVersionInt);

            if (currentVersionInt < retrievedVersionInt) {
                UserProfile.instance.doShowUpdateScreen = true;
            }
        }
    }
    
    void DownloadBanner(string bannerName) {
        // Banners that CrossPromotionBannerManager already has are skipped, so each name is
        // fetched at most once per stored copy.
        if (!Singleton<CrossPromotionBannerManager>.Instance.CheckIfBannerExists(bannerName)) {
            string bucketName = "fruitblast/other-games-banners";
            // Only Live users read the live banner path; every other user type reads the test
            // path.
            if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live) {
                bucketName = "fruitblast-test/other-games-banners";
            }
            // GetObjectAsync returns right away, and the callback runs later when the response
            // arrives. DownloadBanner therefore finishes before the image is saved.
            S3Client.GetObjectAsync(bucketName, bannerName, responseObj => {
                // A failed download is logged only for non-Live users and is otherwise ignored.
                // Nothing is saved, so a later call with the same name tries again.
                if (responseObj.Exception != null) {
                    // Exception occured while getting object
                    if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live) {
                        DebugLogs("DownloadBanner ", responseObj.Exception.ToString());
                    }
                }
                else {
                    // No Exception
                    byte[] imageBytes = null;
                    var response = responseObj.Response;
                    var stream = response.ResponseStream;
                    // If the response has no stream, nothing is saved and no log is written.
                    if (stream != null) {
                        using (var streamReader = new StreamReader(response.ResponseStream)) {
                            using (var memstream = new MemoryStream()) {
                                // The body is copied 512 bytes at a time until Read returns 0. The
                                // full image must sit in memory before it can be decoded.
                                var buffer = new byte[512];
                                var bytesRead = default(int);

                                while ((bytesRead = streamReader.BaseStream.Read(buffer, 0, buffer.Length)) > 0) {
                                    memstream.Write(buffer, 0, bytesRead);
                                }

                                imageBytes = memstream.ToArray();
                            }
                        }

                        // The decoded texture is saved under the same name used for the S3 key, so
                        // CheckIfBannerExists can find it by that name next time.
                        Singleton<CrossPromotionBannerManager>.Instance.SaveBannerToPath(
                            bytesToTexture2D(imageBytes), bannerName);
                    }
                }
            });
        }
    }
    
    #endregion
    
    /// <summary>
    /// The 2 by 2 size is only a starting texture, because LoadImage resizes it to the decoded PNG
    /// or JPG dimensions. If the bytes cannot be decoded, LoadImage returns false, and that result
    /// is not checked here.
    /// </summary>
    public Texture2D bytesToTexture2D(byte[] imageBytes) {
        Texture2D tex = new Texture2D(2, 2);
        tex.LoadImage(imageBytes);
        return tex;
    }

    /// <summary>
    /// Does nothing at all unless Constants.AWSSync is set.
    /// </summary>
    public void SetUserOfferId(int offerId) {
        if (Constants.AWSSync) {
            // A positive id starts a fetch. isFetchingOfferData is set first and is cleared in
            // ResetOfferData when no countdown is running. The range key is the server date, for
            // example "2024-03-05" style yyyy-MM-dd text.
            if (offerId > 0) {
                UserOfferId = offerId;
                isFetchingOfferData = true;
                DateForOfferTableRangeKey = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd");
                // UserOfferId must be assigned before this call, because GetUserOfferData loads
                // the record by that field.
                GetUserOfferData();
            }
            else {
                // A zero or negative id is stored without a fetch, and the earlier offer state in
                // OfferController is left as it is.
                UserOfferId = offerId;
            }
        }
    }

    /// <summary>
    /// Needs both AWSSync and an available connection. With either missing, the call returns at
    /// once and isFetchingOfferData stays as it was.
    /// </summary>
    public void GetUserOfferData() {
        if (Constants.AWSSync) {
            if (UserProfile.instance.isInternetAvailable()) {
                var dynamicOfferData = new DynamicOfferDetails();
                
                // Context loads the DynamoDB item whose hash key equals UserOfferId. The lambda
                // runs when the load finishes, and dynamicOfferData is replaced by its result.
                Context.LoadAsync<DynamicOfferDetails>(UserOfferId, (result) => {
                    if (result.Exception == null) {
                        dynamicOfferData = result.Result;
                    
                        // A missing item gives a null result. In that case no fields change and
                        // LoadUserOfferData is not called.
                        if (dynamicOfferData != null) {
                            Singleton<OfferController>.Instance.OfferTitle = dynamicOfferData.Title;
                            Singleton<OfferController>.Instance.OfferDynamoDBName = dynamicOfferData.DynamoDBName;
                            Singleton<OfferController>.Instance.OfferPurchaseType = dynamicOfferData.Type;
                            // Sku is a comma-separated list, for example "a_bundle,b", which gives
                            // two entries. Each entry is handled separately below.
                            Singleton<OfferController>.Instance.OfferInAppSkus = dynamicOfferData.Sku.Split(',');
                            Singleton<OfferController>.Instance.OfferDiscount = dynamicOfferData.DiscountValue;

                            foreach (string sku in Singleton<OfferController>.Instance.OfferInAppSkus) {
                                List<PurchaseRewards> offerData = new List<PurchaseRewards>();
                            
                                int coins = 0;
                                int discountValue = 0;
                                // Skus containing "bundle" get the bundle coins plus every power
                                // field above zero, each under its own reward key. All other skus
                                // get only Coins and use CoinsDiscountValue as their discount.
                                if (sku.Contains("bundle")) 
                                {
                                    if (dynamicOfferData.BundleCoins > 0) {
                                        coins = dynamicOfferData.BundleCoins;
                                        offerData.Add(new PurchaseRewards("coins", dynamicOfferData.BundleCoins));
                                    }
                                    if (dynamicOfferData.VerticalStripe > 0) {
                                        offerData.Add(new PurchaseRewards("power-4", dynamicOfferData.VerticalStripe));
                                    }
                                    if (dynamicOfferData.HammerPower > 0) {
                                        offerData.Add(new PurchaseRewards("power-1", dynamicOfferData.HammerPower));
                                    }
                                    if (dynamicOfferData.ExtraMoves > 0) {
                                        offerData.Add(new PurchaseRewards("power-6", dynamicOfferData.ExtraMoves));
                                    }
                                    if (dynamicOfferData.BombPower > 0) {
                                        offerData.Add(new PurchaseRewards("power-8", dynamicOfferData.BombPower));
                                    }
                                    if (dynamicOfferData.RainbowPower > 0) {
                                        offerData.Add(new PurchaseRewards("power-7", dynamicOfferData.RainbowPower));
                                    }
                                    if (dynamicOfferData.ShufflePower > 0) {
                                        offerData.Add(new PurchaseRewards("power-3", dynamicOfferData.ShufflePower));
                                    }
                                    if (dynamicOfferData.HorizontalStripe > 0) {
                                        offerData.Add(new PurchaseRewards("power-2", dynamicOfferData.HorizontalStripe));
                                    }
                                    if (dynamicOfferData.InfiniteLife > 0) {
                                        offerData.Add(new PurchaseRewards("power-20", dynamicOfferData.InfiniteLife));
                                    }
                                    discountValue = dynamicOfferData.DiscountValue;
                                }
                                else 
                                {
                                    if (dynamicOfferData.Coins > 0) {
                                        coins = dynamicOfferData.Coins;
                                        offerData.Add(new PurchaseRewards("coins", dynamicOfferData.Coins));
                                    }
                                    // CoinsOfferDiscount is overwritten on every non-bundle sku,
                                    // so with several such skus it keeps the same
                                    // CoinsDiscountValue each time.
                                    Singleton<OfferController>.Instance.CoinsOfferDiscount = dynamicOfferData.CoinsDiscountValue;
                                    discountValue = dynamicOfferData.CoinsDiscountValue;
                                }
                            
                                // Only an InAppData entry with an exactly equal sku is updated.
                                // Skus not found in InAppData are skipped, and their reward lists
                                // are discarded.
                                int index = Singleton<InAppDataManager>.Instance.InAppData.FindIndex(f => f.sku == sku);
                                if(index >-1) {
                                    // rewardtext holds only the coin count. It stays "0" for a
                                    // bundle whose BundleCoins is not positive.
                                    Singleton<InAppDataManager>.Instance.InAppData[index].rewardtext = coins.ToString();
                                    Singleton<InAppDataManager>.Instance.InAppData[index].purchaserewardsdata = offerData;
                                    Singleton<InAppDataManager>.Instance.InAppData[index].discount = discountValue;
                                
                                    // actualprice is derived from the current price string and the
                                    // discount value, both handled by RemoveCurrenncySymbol.
                                    Singleton<InAppDataManager>.Instance.InAppData[index].actualprice = Singleton<InAppDataManager>.
                                        Instance.RemoveCurrenncySymbol(Singleton<InAppDataManager>.Instance.InAppData[index].price, discountValue.ToString());
                                
                                }
                                offerData = null;
                            }

                            // OfferHours is set before LoadUserOfferData, so later countdown
                            // restarts in SetOfferTimeWithDelay use these hours.
                            Singleton<OfferController>.Instance.OfferHours = dynamicOfferData.Hours;
                            LoadUserOfferData(dynamicOfferData.Hours, dynamicOfferData.CountdownHours);
                        }
                    } else {
                        // Load failures are logged only for non-Live users. isFetchingOfferData is
                        // not cleared on this path.
                        if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live) {
                            DebugLogs("GetUserOfferData LoadAsync", result.Exception.Message);
                        }
                    }
                });
            }
        }
    }

    /// <summary>
    /// Fetches the server time from the live or test endpoint, chosen by user type as in
    /// DownloadBanner. The callback is invoked exactly once: with the parsed time re-formatted by
    /// DateTime.ToString(), or with an empty string on a request error or unparseable text.
    /// </summary>
    private IEnumerator CheckOfferTime(Action<string> callback) {
        
        string url = "https://api.gameserver.example/live/GetServerTime.php";
        if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live) {
            url = "https://api.gameserver.example/test/GetServerTime.php";
        }
        WWW www = new WWW(url);
        yield return www;

        if (www.error == null) {
            DateTime currentTime = DateTime.MinValue;
            // TryParse leaves DateTime.MinValue on failure, and that value is then treated as "no
            // time".
            DateTime.TryParse(www.text, out currentTime);

            if (currentTime != DateTime.MinValue) {
                callback(currentTime.ToString());
            }
            else {
                callback(string.Empty);
            }
        }
        else {
            callback(string.Empty);
            if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live) {
                DebugLogs("OfferTag CheckOfferTime www.error: " + www.error, null);
            }
        }
    }

    /// <summary>
    /// Works out how long the offer has left and runs a TimerController for it. For example, a
    /// start of 10:00, hours 24 and a server time of 09:00 the next day give an end 3600 seconds
    /// away. When doAddHours is false, offerStartDate is already the end time.
    /// </summary>
    private void SetOfferCountdown(string offerStartDate, string serverTime, float hours, bool doAddHours,
        Action<RequestStatus> callback) {

        // An existing TimerController in the scene is reused. Otherwise the other branch creates
        // one, so repeated calls do not stack timers.
        TimerController timerObj = FindObjectOfType(typeof(TimerController)) as TimerController;
        if (timerObj != null) {
            DateTime endTime = DateTime.MinValue;
            DateTime.TryParse(offerStartDate, out endTime);

            if (endTime != DateTime.MinValue) {
                if (doAddHours) {
                    endTime = endTime.AddHours(hours);
                }
                // Unlike offerStartDate, serverTime is read with Parse. An empty or malformed
                // string throws FormatException before any timer starts.
                DateTime currentTime = DateTime.Parse(serverTime);
                
                // An end time at or before the server time counts as finished, and the offer is
                // reset instead of started.
                if ((endTime - currentTime).TotalSeconds > 0) {
                    // Offer end time greater than current time - offer started
                    timerObj.OfferRemainingTime = (endTime - currentTime).TotalSeconds;
                    timerObj.StartTimer();
                    
                    if (callback != null) {
                        // The callback only receives Success. On the reset paths it is never
                        // invoked.
                        callback(RequestStatus.Success);
                    }
                }
                else {
                    // Reset offer data
                    ResetOfferData();
                    
                }
            }
            else {
                // Reset offer data
                ResetOfferData();
            }
        }
        else {
            // Same computation as above, but a new GameObject named OfferTimerController is
            // created to hold the timer.
            DateTime endTime = DateTime.MinValue;
            DateTime.TryParse(offerStartDate, out endTime);

            if (endTime != DateTime.MinValue) {
                if (doAddHours) {
                    endTime = endTime.AddHours(hours);
                }
                // serverTime is parsed with Parse here as well, so the same FormatException
                // applies.
                DateTime currentTime = DateTime.Parse(serverTime);

                if ((endTime - currentTime).TotalSeconds > 0) {
                    // Offer end time greater than current time - offer started
                    var timerGameObj = new GameObject("OfferTimerController");
                    TimerController timerController = timerGameObj.AddComponent<TimerController>();
                    timerController.OfferRemainingTime = (endTime - currentTime).TotalSeconds;
                    timerGameObj.GetComponent<TimerController>().StartTimer();

                    if (callback != null) {
                        callback(RequestStatus.Success);
                    }
                }
                else {
                    // Reset offer data
                    ResetOfferData();
                }
            }
            else {
                // Reset offer data
                ResetOfferData();
            }
        }
    }

    /// <summary>
    /// Reached when an offer's time has run out or its start date could not be read. If a countdown
    /// was running, it raises the countdown-completed event and schedules a fresh countdown.
    /// Otherwise it raises the offer-completed event and lets a new fetch start.
    /// </summary>
    public void ResetOfferData() {
        if (Singleton<OfferController>.Instance.isOfferCountDownStarted) {
            Singleton<OfferController>.Instance.CallOfferCountDownCompletedEvent();
            // Start new count down after a delay of 0.5 seconds
            StartCoroutine(SetOfferTimeWithDelay());
        }else {
            // isFetchingOfferData is cleared only on this branch. While a countdown keeps
            // restarting, it stays true.
            Singleton<OfferController>.Instance.CallOfferCompletedEvent();
            isFetchingOfferData = false;
        }
    }

    /// <summary>
    /// After the 0.5 second wait, the countdown restarts from OfferStartDate plus OfferHours,
    /// measured against the current server time. If that end is already past, SetOfferCountdown
    /// calls ResetOfferData again. This repeats every half second for as long as
    /// isOfferCountDownStarted stays true.
    /// </summary>
    private IEnumerator SetOfferTimeWithDelay() {
        yield return new WaitForSeconds(0.5f);
        SetOfferCountdown(Singleton<OfferController>.Instance.OfferStartDate, Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString(),
            Singleton<OfferController>.Instance.OfferHours, true, (obj) => {
                if (obj == RequestStatus.Success) {
                    // The started event fires only when the recomputed end lies in the future and
                    // the timer is running.
                    Singleton<OfferController>.Instance.CallOfferStartedEvent();
                }
            });
    }
}
