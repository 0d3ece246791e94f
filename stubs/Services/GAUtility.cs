// Stand-in for the analytics service: each event prints one line.
using UnityEngine;

public static class GAUtility
{
    public enum TweetScene { TITLE, RESULT, CUTIN, EVOLUTION, UNLOCK, LOGINBONUS }

    public static void logEventAtBoot() { Debug.Log("[analytics] boot"); }
    public static void logEventAtGamestart() { Debug.Log("[analytics] game start"); }
    public static void logEventAtRetry() { Debug.Log("[analytics] retry"); }
    public static void logEventAtUserCollection() { Debug.Log("[analytics] user collection"); }
    public static void logEventAtUnlock(string label) { Debug.Log("[analytics] unlock " + label); }
    public static void logEventAtTweet(TweetScene scene) { Debug.Log("[analytics] tweet " + scene); }
}
