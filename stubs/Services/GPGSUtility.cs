// Stand-in for the sign-in service.
using UnityEngine;

public static class GPGSUtility
{
    public static void Auth() { Debug.Log("[sign-in] not available here"); }
}
