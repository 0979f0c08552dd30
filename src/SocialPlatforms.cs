/*
 * Creates the platform's Play Games client once in Awake with a default configuration.
 * PostScoreToLeaderborad passes a leaderboard id and a score straight to that client.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;

public class SocialPlatforms : MonoBehaviour
{
    public static SocialPlatforms Instance;

    public IPlayGamesClient Client { get; private set; }

    private void Awake()
    {
        Instance = this;
        Client = PlayGamesClientFactory.GetPlatformPlayGamesClient(new PlayGamesClientConfiguration());
    }

    public void PostScoreToLeaderborad(string id, long score)
    {
        Client.SubmitScore(id, score);
    }
}
