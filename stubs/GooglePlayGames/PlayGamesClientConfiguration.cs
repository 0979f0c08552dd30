// Stand-in for the Play Games plugin's client configuration. No network or sign-in here.
namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
    }
}
