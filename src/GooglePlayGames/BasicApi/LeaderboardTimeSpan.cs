/*
 * Enumerates leaderboard time spans, starting at one: daily, weekly, all time.
 */
namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardTimeSpan
    {
        Daily = 1,
        Weekly,
        AllTime
    }
}
