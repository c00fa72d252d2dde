/// <summary>
/// Holds the string id of the king-of-knives leaderboard as a constant.
/// </summary>
public static class GPGSIds
{
    public const string leaderboard_king_of_knives = "LEADERBOARD_ID_PLACEHOLDER";
}
