/*
 * Declares three DynamoDB-mapped record types, each keyed only by an Int32 Id, so each table holds
 * at most one item per Id. Start and end dates and Rewards are plain strings, so any parsing is
 * left to the code that reads them. Each constructor sets the four ...ExcludeVersions strings to
 * string.Empty, so a newly constructed record does not carry null in them.
 */
using System;
using UnityEngine;

/// <summary>
/// Holds both a TotalUsers count and a UserLimit value; nothing in this class compares the two.
/// </summary>
[Amazon.DynamoDBv2.DataModel.DynamoDBTable("fb_level_tournament")]
public class LevelTournamentDetails
{
    [Amazon.DynamoDBv2.DataModel.DynamoDBHashKey]
    public Int32 Id;
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public Int32 TotalUsers;
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public Int32 UserLimit;
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public string EventType;
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public string StartDate;
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public string EndDate;
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public string Rewards;
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public string GoogleExcludeVersions;
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public string IosExcludeVersions;
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public string AmazonExcludeVersions;
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public string SamsungExcludeVersions;

    /// <summary>
    /// Only the exclude-version strings get defaults here; the Int32 fields start at 0 and the
    /// other strings at null until assigned.
    /// </summary>
    public LevelTournamentDetails()
    {
        GoogleExcludeVersions = string.Empty;
        IosExcludeVersions = string.Empty;
        AmazonExcludeVersions = string.Empty;
        SamsungExcludeVersions = string.Empty;
    }
}

/// <summary>
/// Compared with LevelTournamentDetails it has no UserLimit or EventType and adds an Int32
/// UptoLevels attribute.
/// </summary>
[Amazon.DynamoDBv2.DataModel.DynamoDBTable("fb_trophy_tournament")]
public class TrophyTournamentDetails
{
    [Amazon.DynamoDBv2.DataModel.DynamoDBHashKey]
    public Int32 Id;
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public Int32 TotalUsers;
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public string StartDate;
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public string EndDate;
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public string Rewards;
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public Int32 UptoLevels;
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public string GoogleExcludeVersions;
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public string IosExcludeVersions;
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public string AmazonExcludeVersions;
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public string SamsungExcludeVersions;
    public TrophyTournamentDetails()
    {
        GoogleExcludeVersions = string.Empty;
        IosExcludeVersions = string.Empty;
        AmazonExcludeVersions = string.Empty;
        SamsungExcludeVersions = string.Empty;
    }
}

/// <summary>
/// The DynamoDBTable attribute, not the class name, decides which table these items are read from
/// and written to, and here the two names differ.
/// </summary>
[Amazon.DynamoDBv2.DataModel.DynamoDBTable("fb_gift_tournament_details")]
public class EpisodeLevelEventDetails
{
    [Amazon.DynamoDBv2.DataModel.DynamoDBHashKey]
    public Int32 Id;
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public Int32 UserLimit;
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public Int32 TotalUsers;
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public string StartDate;
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public string EndDate;
    /// <summary>
    /// The three Level_CapLimit values are strings, not numbers, so any numeric meaning comes from
    /// the code that reads them.
    /// </summary>
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public string Level_CapLimit_1;
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public string Level_CapLimit_2;
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public string Level_CapLimit_3;
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public string Rewards;
    /// <summary>
    /// Three separate Int32 completion attributes, declared from 3 down to 1.
    /// </summary>
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public Int32 Gifts_3_Completed;
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public Int32 Gifts_2_Completed;
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public Int32 Gifts_1_Completed;
    /// <summary>
    /// Duration is the only float attribute among these three records.
    /// </summary>
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public float Duration;
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public string GoogleExcludeVersions;
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public string IosExcludeVersions;
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public string AmazonExcludeVersions;
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public string SamsungExcludeVersions;
    /// <summary>
    /// As in the other two constructors, only the exclude-version strings are initialised.
    /// </summary>
    public EpisodeLevelEventDetails()
    {
        GoogleExcludeVersions = string.Empty;
        IosExcludeVersions = string.Empty;
        AmazonExcludeVersions = string.Empty;
        SamsungExcludeVersions = string.Empty;
    }
}
