/// <summary>
/// The module that gave a conditional offer, stored as an int in ConditionalOfferData.OfferByModule.
/// Normal is 1, the module number the same offer's row in the individual offer table carries.
/// </summary>
public enum ConditionalOfferModule
{
    Normal = 1
}
