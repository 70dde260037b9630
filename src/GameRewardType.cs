/// <summary>
/// Kind of reward. The powers carry their power id (the slot UserProfile.UpdateCollectedRewards
/// fills and the child name the trophy screen looks up by number); InfiniteLife carries 20, the id
/// of the "power-20" purchase reward. The names are parsed from server and quest strings and used
/// as child names, so they must stay as written.
/// </summary>
public enum GameRewardType
{
    Coin = 0,
    Hammer = 1,
    HorizontalStripe = 2,
    Shuffle = 3,
    VerticalStripe = 4,
    Swap = 5,
    MovesPlus = 6,
    Rainbow = 7,
    Bomb = 8,
    InfiniteLife = 20
}
