/*
 * Maps one row of the fb_star_tournamentslot DynamoDB table; a row is identified by Unique_Id as
 * partition key together with Tournament_Id as sort key, and times are kept as strings.
 */
using UnityEngine;

using Amazon.DynamoDBv2.DataModel;
[DynamoDBTable("fb_star_tournamentslot")]
public class StarTournamentSlotDetails
{
    [DynamoDBHashKey]   //Partition key
    public string Unique_Id;

    [DynamoDBRangeKey]  //Sort key
    public string Tournament_Id;

    [DynamoDBProperty]
    public string UserName;

    [DynamoDBProperty]
    public string StartTime;

    [DynamoDBProperty]
    public string EndTime;

    [DynamoDBProperty]
    public int Score;

    [DynamoDBProperty]
    public int isClaim;

    [DynamoDBProperty]
    public int SlotNo;
}
