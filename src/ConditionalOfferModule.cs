/// <summary>
/// Which part of the game gave a conditional offer; stored as a number in the offer record.
/// </summary>
public enum ConditionalOfferModule
{
    Normal
}
