// Stand-in for the Play Games plugin's device client. No network or sign-in here: it keeps what
// it was built with and records the last score submitted to each leaderboard.
using System.Collections.Generic;
using GooglePlayGames.Android;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.Native
{
    public class NativeClient : IPlayGamesClient
    {
        public readonly PlayGamesClientConfiguration Config;
        public readonly AndroidClient Client;
        public readonly Dictionary<string, long> Scores = new Dictionary<string, long>();

        public NativeClient(PlayGamesClientConfiguration config, AndroidClient client)
        {
            Config = config;
            Client = client;
        }

        public void SubmitScore(string leaderboardId, long score)
        {
            Scores[leaderboardId] = score;
        }
    }
}
