/// <summary>
/// Holds a leaderboard identifier string as a compile-time constant.
/// </summary>
public static class GCIds
{
    public const string leaderboard_tortelio = "jp.tortelio.wagomu.highscore";
}
