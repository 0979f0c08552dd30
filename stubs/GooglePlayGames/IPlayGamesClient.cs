// Stand-in for the Play Games plugin's client interface. No network or sign-in here.
namespace GooglePlayGames.BasicApi
{
    public interface IPlayGamesClient
    {
        void SubmitScore(string leaderboardId, long score);
    }
}
