/*
 * Maps one row of the fb_star_tournament DynamoDB table for the AWS object persistence model,
 * keyed by Tournament_Id alone; dates, start time and duration are kept as strings.
 */
using UnityEngine;

using Amazon.DynamoDBv2.DataModel;

[DynamoDBTable("fb_star_tournament")]
public class StarTournamentDetails
{
    [DynamoDBHashKey]   //Partition key
    public string Tournament_Id;
    [DynamoDBProperty]
    public string StartDate;
    [DynamoDBProperty]
    public string EndDate;
    [DynamoDBProperty]
    public string SloatStartTime;
    [DynamoDBProperty]
    public string Duration;
    [DynamoDBProperty]
    public int UserCount;
    [DynamoDBProperty]
    public int UserLimit;
    [DynamoDBProperty]
    public int SloatLimit;
}
