// Stand-in for the Play Games plugin's Android platform client. No network or sign-in here.
namespace GooglePlayGames.Android
{
    public class AndroidClient
    {
    }
}
