// Stands in for the Google Play Games / Google Play services types that src/Com/Google/Android/Gms/Common/Api/
// Interfaces.cs names and does not declare: empty declarations.
namespace GooglePlayGames { public interface TokenClient { } }
namespace GooglePlayGames.Native.PInvoke { public class PlatformConfiguration { } }
namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration { }
    public enum CommonStatusCodes { }
    public class PlayerStats { }
    public enum Gravity { }
}
namespace Com.Google.Android.Gms.Common.Api
{
    public class Status { }
    public class PendingResult<R> { }
    public class GoogleApiClient { }
}
namespace Com.Google.Android.Gms.Games.Stats { public class Stats_LoadPlayerStatsResultObject { } }
