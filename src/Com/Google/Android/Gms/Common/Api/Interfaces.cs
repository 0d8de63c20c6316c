/*
 * Declares small callback interfaces through which a component can report back to whoever started
 * it without knowing that caller's type. For example, IndicatorController calls
 * IIndicatorListener.onEmpty when its countdown ends. It also declares C# mirrors of Google Play
 * services Java types: a result carrying a status, a typed result callback, and the player-stats
 * interfaces. Last come an internal per-platform client interface and a progress-reporting
 * delegate used inside the GooglePlayGames namespace.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using Com.Google.Android.Gms.Common.Api;

public interface IAdsResultListener
{
    /// <summary>
    /// One method carries both outcomes, so an implementer must branch on result rather than expect
    /// separate success and failure calls.
    /// </summary>
    void onAdsResult(bool result);
}

public interface IIndicatorListener
{
    /// <summary>
    /// IndicatorController calls this from its Update as soon as the value is zero or below and
    /// then deactivates itself. An implementer therefore gets one call per init, and calling init
    /// again re-arms it.
    /// </summary>
    void onEmpty();
}

public interface IScreenCloseListener
{
    /// <summary>
    /// Takes no arguments, so a listener attached to several screens cannot tell from the call
    /// which one closed.
    /// </summary>
    void onClose();
}

namespace Com.Google.Android.Gms.Common.Api
{
    public interface Result
    {
        /// <summary>
        /// Every result type in these namespaces exposes its status this way, including
        /// Stats_LoadPlayerStatsResult. A caller can therefore check the outcome before reading any
        /// payload.
        /// </summary>
        Com.Google.Android.Gms.Common.Api.Status getStatus();
    }

    /// <summary>
    /// The constraint limits R to Result types, so any callback can call getStatus on what it
    /// receives. onResult gets the concrete type, such as Stats_LoadPlayerStatsResult, without a
    /// cast.
    /// </summary>
    public interface ResultCallback<R> where R : Com.Google.Android.Gms.Common.Api.Result
    {
        /// <summary>
        /// The parameter name follows the generated arg_Type_position pattern used throughout these
        /// mirrors. Only its type matters to implementers.
        /// </summary>
        void onResult(R arg_Result_1);
    }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    /// <summary>
    /// A reference interface to a Java class implementing
    /// com.google.android.gms.games.stats.PlayerStats.
    /// 
    /// com.google.android.gms.games.stats.PlayerStats
    /// </summary>
    public interface PlayerStats
    {
        /// <summary>
        /// For Java method getAverageSessionLength
        /// 		()F.
        /// 
        /// Gets the average session length in minutes.
        /// 
        /// com.google.android.gms.games.stats.PlayerStats.getAverageSessionLength
        /// </summary>
        /// <returns>The average session length in minutes.</returns>
        float getAverageSessionLength();

        /// <summary>
        /// For Java method getChurnProbability ()F.
        /// 
        /// Gets the churn probability prediction value.
        /// 
        /// <para>The prediction value is for whether a user will return after the next 7 days.
        /// If this value is near 1.0, the user is very likely to return.
        /// If this value is near 0.0, then the player is very unlikely to return.   </para>
        /// com.google.android.gms.games.stats.PlayerStats.getChurnProbability
        /// </summary>
        /// <returns>A prediction probability between 0.0 and 1.0.</returns>
        float getChurnProbability();

        /// <summary>
        /// For Java method getDaysSinceLastPlayed ()I.
        /// 
        /// Gets the number of days since the user has last played.
        /// 
        /// com.google.android.gms.games.stats.PlayerStats.getDaysSinceLastPlayed
        /// </summary>
        /// <returns>The number of days since the user has last played.</returns>
        int getDaysSinceLastPlayed();

        /// <summary>
        /// For Java method getNumberOfPurchases ()I.
        /// 
        /// Gets the number of in-app items recently bought.
        /// 
        /// com.google.android.gms.games.stats.PlayerStats.getNumberOfPurchases
        /// </summary>
        /// <returns></returns>
        int getNumberOfPurchases();

        /// <summary>
        /// For Java method getNumberOfSessions ()I.
        /// 
        /// Gets the number of sessions.
        /// 
        /// com.google.android.gms.games.stats.PlayerStats.getNumberOfSessions
        /// </summary>
        /// <returns></returns>
        int getNumberOfSessions();

        /// <summary>
        /// For Java method getSessionPercentile ()F.
        /// 
        /// Gets the percentile showing how frequently players play.
        /// 
        /// <para>
        /// 	This value is a percentile based on the total numbers of sessions in the games the user
        ///     plays, showing on an exponential scale how frequently this user plays compared to others
        ///     with these same games.   </para>
        /// com.google.android.gms.games.stats.PlayerStats.getSessionPercentile
        /// </summary>
        /// <returns>The percentile indicating how frequently the player played for this game.</returns>
        float getSessionPercentile();

        /// <summary>
        /// For Java method getSpendPercentile ()F.
        /// 
        /// Gets the percentile showing how extensively players spend in the game.
        /// 
        /// <para>
        /// 	This is a percentile based on the total amount of in-app spending by these players
        /// which shows on an exponential scale how frequently this player buys items in game
        /// compared to others who play those games.   </para>
        /// com.google.android.gms.games.stats.PlayerStats.getSpendPercentile
        /// </summary>
        /// <returns>Returns the percentile indicating how much the player spent for this game.</returns>
        float getSpendPercentile();

        /// <summary>
        /// For Java method getSpendProbability ()F.
        /// 
        /// Gets the probabiilty prediction for in-app spending.
        /// 
        /// <para>Returns the probability prediction for whether a user will spend any money in your
        /// game in the next week. If this value is near 1.0, the user is very likely to spend some
        /// money. If this value is near 0.0, then the user is very unlikely to spend money.   </para>
        /// com.google.android.gms.games.stats.PlayerStats.getSpendProbability
        /// </summary>
        /// <returns>A prediction probability between 0.0 and 1.0.</returns>
        float getSpendProbability();

        /// <summary>
        /// For Java method getHighSpenderProbability ()F.
        /// 
        /// Gets the probabiilty prediction value showing if a user is a whale.
        /// 
        /// <para>Returns the probability prediction for whether a user is a "whale", which is 
        /// someone who may spend thousands of US dollars in your game within
        /// a year. Note, this will return a low probability for users who are not new.   </para>
        /// com.google.android.gms.games.stats.PlayerStats.getHighSpenderProbability
        /// </summary>
        /// <returns>
        /// A prediction probability between 0.0 and 1.0, or less than 0.0 if there is no value for the
        /// player.
        /// </returns>
        float getHighSpenderProbability();

        /// <summary>
        /// For Java method getTotalSpendNext28Days ()F.
        /// 
        /// Gets the money amount the user might spend in the next 28 days.
        /// 
        /// com.google.android.gms.games.stats.PlayerStats.getTotalSpendNext28Days
        /// </summary>
        /// <returns>
        /// A monetary value in USD that is the best prediction of total money this player may spend over the
        /// next 28 days. This may be less than 0.0 if there is no value for the player.
        /// </returns>
        float getTotalSpendNext28Days();

    }

    /// <summary>
    /// A reference interface to a Java class implementing
    /// com.google.android.gms.games.stats.Stats.
    /// 
    /// com.google.android.gms.games.stats.Stats
    /// </summary>
    public interface Stats
    {
        /// <summary>
        /// For Java abstract method loadPlayerStats
        /// 		(Lcom/google/android/gms/common/api/GoogleApiClient;Z)Lcom/google/android/gms/common/api/PendingResult;.
        /// 
        /// Asynchronously loads the PlayerStats for the current player.
        /// 
        /// <para>
        /// 	When the returned PlayerStatsPendingResult completes its
        ///     Stats.LoadPlayerStatsResult
        ///     is guaranteed to either return a valid PlayerStats or a non-success status code.
        ///     </para><para>
        /// 	There are multiple situations where the player's stats may be stale. If the user does
        /// 	not meet the required conditions, a non-success result code is returned for the status
        ///     code, which conveys to the caller that the player stats are unavailable.
        ///     </para><para>
        /// There is no guarantee on what data is returned from this API apart from the information
        /// already sent back from the server is not stale. In particular, there is no guarantee
        /// that this has the latest snapshot of what the player's stats currently are.
        /// </para><para>
        /// 	It is recommended that developers call this method once at the beginning of their games
        /// 	session, and cache the results locally until the session ends or they are returned fresher
        /// 	statistics from the server.
        ///     </para>
        /// com.google.android.gms.games.stats.Stats.loadPlayerStats
        /// </summary>
        /// <param name="arg_GoogleApiClient_1"></param>
        /// <param name="arg_bool_2"></param>
        /// <returns></returns>
        Com.Google.Android.Gms.Common.Api.PendingResult<Stats_LoadPlayerStatsResultObject> loadPlayerStats(Com.Google.Android.Gms.Common.Api.GoogleApiClient arg_GoogleApiClient_1, bool arg_bool_2);

    }

    /// <summary>
    /// A reference interface to a Java class implementing
    /// com.google.android.gms.games.stats.Stats$LoadPlayerStatsResult.
    /// 
    /// com.google.android.gms.games.stats.Stats$LoadPlayerStatsResult
    /// </summary>
    public interface Stats_LoadPlayerStatsResult : Com.Google.Android.Gms.Common.Api.Result
    {
        /// <summary>
        /// For Java abstract method getPlayerStats
        /// 		()Lcom/google/android/gms/games/stats/PlayerStats;.
        /// 
        /// Gets the player statistics.
        /// 
        /// com.google.android.gms.games.stats.Stats$LoadPlayerStatsResult.getPlayerStats
        /// </summary>
        /// <returns>
        /// A copy of a PlayerStats object
        /// with the player's most recent statistics.
        /// </returns>
        PlayerStats getPlayerStats();

    }
}

namespace GooglePlayGames
{
    /// <summary>
    /// Interface for platform-specific implementations.
    /// </summary>
    internal interface IClientImpl
    {
        /// <summary>
        /// Converts the cross-platform PlayGamesClientConfiguration into the native PInvoke
        /// PlatformConfiguration. Each platform implementation supplies its own conversion from the
        /// same input.
        /// </summary>
        GooglePlayGames.Native.PInvoke.PlatformConfiguration CreatePlatformConfiguration(GooglePlayGames.BasicApi.PlayGamesClientConfiguration clientConfig);

        /// <summary>
        /// Returns a TokenClient and passes the caller's reset flag through unchanged.
        /// </summary>
        TokenClient CreateTokenClient(bool reset);

        /// <summary>
        /// Gets the player stats for the currently authenticated player.
        /// The callback will be invoked with the loaded stats.
        /// </summary>
        /// <param name="apiClientPtr">The API Client Pointer.  This does not take
        /// ownership of the pointer.</param>
        /// <param name="callback">Callback.</param>
        void GetPlayerStats(System.IntPtr apiClientPtr, Action<GooglePlayGames.BasicApi.CommonStatusCodes, GooglePlayGames.BasicApi.PlayerStats> callback);

        /// <summary>Sets the gravity for popups. This is typically used when there is a popup
        /// (such as for Quests, Sign in, etc) and the game is rotated</summary>
        void SetGravityForPopups(System.IntPtr apiClient, GooglePlayGames.BasicApi.Gravity gravity);
    }
}

namespace GooglePlayGames
{
    /// <summary>
    /// Returns nothing and reports success or failure through the Action&lt;bool&gt;. The
    /// delegate's target may therefore finish after the call returns, and callers should act on the
    /// outcome only inside that callback.
    /// </summary>
    internal delegate void ReportProgress(string id, double progress, Action<bool> callback);

}
