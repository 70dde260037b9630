/*
 * Maps one row of the DynamoDB conditional-offer table to a class for the AWS SDK's object
 * persistence model. The attributes mark the hash key, the range key and the stored columns, and
 * the context reads and writes the public properties under their own names.
 */
using Amazon.DynamoDBv2.DataModel;

/// <summary>
/// A conditional offer given to one player: UniqueId plus OfferDate ("yyyy-MM-dd") form the key.
/// </summary>
[DynamoDBTable("gp_conditional_offer_data")]
public class ConditionalOfferData
{
    [DynamoDBHashKey]
    public string UniqueId { get; set; }

    /// <summary>
    /// The date is text in yyyy-MM-dd form, so sorting the range key as strings also sorts it by
    /// date.
    /// </summary>
    [DynamoDBRangeKey]
    public string OfferDate { get; set; }

    [DynamoDBProperty]
    public string Condition_Id { get; set; }

    [DynamoDBProperty]
    public int Offer_Id { get; set; }

    [DynamoDBProperty]
    public float Max_IAP { get; set; }

    [DynamoDBProperty]
    public int TotalPurchases { get; set; }

    [DynamoDBProperty]
    public float TransactionsPercentage { get; set; }

    [DynamoDBProperty]
    public int TransactionsToCheck { get; set; }

    /// <summary>
    /// "Yes" or "No".
    /// </summary>
    [DynamoDBProperty]
    public string MaxIAPInLastTransactions { get; set; }

    [DynamoDBProperty]
    public string AppVersion { get; set; }

    [DynamoDBProperty]
    public string Platform { get; set; }

    [DynamoDBProperty]
    public string OfferGiven { get; set; }

    /// <summary>
    /// Holds a ConditionalOfferModule value as its int, for example 1 for Normal.
    /// </summary>
    [DynamoDBProperty]
    public int OfferByModule { get; set; }

    [DynamoDBProperty]
    public string UpdatedDate { get; set; }

    [DynamoDBProperty]
    public string UpdatedDateTime { get; set; }
}
