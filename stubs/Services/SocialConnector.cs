// Stand-in for the share sheet: prints the text and the image path.
using UnityEngine;

public static class SocialConnector
{
    public enum ServiceType { Twitter }

    public static void PostMessage(ServiceType type, string text)
    {
        Debug.Log("[share " + type + "] " + text.Replace("\n", " / "));
    }

    public static void PostMessage(ServiceType type, string text, string url, string imagePath)
    {
        Debug.Log("[share " + type + "] " + text.Replace("\n", " / ") + " [image " + imagePath + "]");
    }
}
