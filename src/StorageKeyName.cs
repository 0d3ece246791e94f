/// <summary>
/// PlayerPrefs keys of the saved data.
/// </summary>
public static class StorageKeyName
{
    public const string TUTORIAL_START_COMPLETED = "TUTORIAL_START_COMPLETED";
    public const string TUTORIAL_RESULT_COMPLETED = "TUTORIAL_RESULT_COMPLETED";
    public const string TUTORIAL_CUTIN_COMPLETED = "TUTORIAL_CUTIN_COMPLETED";
    /// <summary>
    /// TOTAL_POINT and HIGHSCORE hold longs written as invariant strings, not ints.
    /// </summary>
    public const string TOTAL_POINT = "TOTAL_POINT";
    public const string USER_COLLECTION = "USER_COLLECTION";
    /// <summary>
    /// HIT_COUNT is a prefix: StorageManager appends the id, so id 7 is stored under HIT_COUNT_7.
    /// </summary>
    public const string HIT_COUNT = "HIT_COUNT_";
    public const string PLAY_COUNT = "PLAY_COUNT";
    public const string HIGHSCORE = "HIGHSCORE";
    public const string GIVE_INDEX = "GIVE_INDEX";
    /// <summary>
    /// The three time keys hold DateTime ticks as strings; a missing key loads as StorageManager's
    /// NEVER date.
    /// </summary>
    public const string GIVE_TIME = "GIVE_TIME";
    public const string ADINTER1_TIME = "ADINTER1_TIME";
    public const string ADINTER2_TIME = "ADINTER2_TIME";
}
