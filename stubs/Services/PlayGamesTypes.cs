// Stand-in for the Play Games SDK types that the src/GooglePlayGames and src/Com fragments name.
namespace Com.Google.Android.Gms.Common.Api
{
    public class Status { }
}

namespace GooglePlayGames.Native.PInvoke
{
    internal class PlatformConfiguration { }
}

namespace GooglePlayGames.BasicApi
{
    public enum ResponseStatus { }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class Invitation { }

    public class TurnBasedMatch { }
}

namespace GooglePlayGames.BasicApi.Events
{
    public interface IEvent { }
}

namespace GooglePlayGames.BasicApi.Nearby
{
    public struct EndpointDetails { }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    public interface ISavedGameMetadata { }
}
