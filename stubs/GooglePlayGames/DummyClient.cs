// Stand-in for the Play Games plugin's editor client. No network or sign-in here: it only
// records the last score submitted to each leaderboard.
using System.Collections.Generic;

namespace GooglePlayGames.BasicApi
{
    public class DummyClient : IPlayGamesClient
    {
        public readonly Dictionary<string, long> Scores = new Dictionary<string, long>();

        public void SubmitScore(string leaderboardId, long score)
        {
            Scores[leaderboardId] = score;
        }
    }
}
