/// <summary>
/// Holds the high-score leaderboard identifier as a compile-time constant string.
/// </summary>
public static class GPGSIds
{
    public const string leaderboard_high_score = "YOUR_LEADERBOARD_ID";
}
