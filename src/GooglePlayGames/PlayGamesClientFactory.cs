using UnityEngine;
using GooglePlayGames.BasicApi;
using GooglePlayGames.Android;
using GooglePlayGames.Native;
using GooglePlayGames.OurUtils;

namespace GooglePlayGames
{
    /// <summary>
    /// Creates the play games client object for the platform being run:
    /// a dummy client in the editor, the native client otherwise.
    /// </summary>
    class PlayGamesClientFactory
    {

        /// <summary>
        /// The editor always gets the dummy client, so the real plugin is never reached there.
        /// Every other platform gets the native client, and only that client receives config.
        /// </summary>
        internal static IPlayGamesClient GetPlatformPlayGamesClient(
                                             PlayGamesClientConfiguration config)
        {
            if (Application.isEditor)
            {
                    OurUtils.Logger.d("Creating IPlayGamesClient in editor, using DummyClient.");
                    return new DummyClient();
            }

          
                OurUtils.Logger.d("Creating Android IPlayGamesClient Client");
                return new NativeClient(config, new AndroidClient());
        }

       
    
    }
  
}
