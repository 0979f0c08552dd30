// Stand-in for the Play Games plugin's logger. No network or sign-in here: debug lines go to
// the engine log.
namespace GooglePlayGames.OurUtils
{
    public static class Logger
    {
        public static void d(string msg)
        {
            UnityEngine.Debug.Log(msg);
        }
    }
}
