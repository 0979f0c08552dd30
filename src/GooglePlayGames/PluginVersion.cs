/*
 * Holds the plugin's version data as compile-time constants. VersionString and VersionKey name the
 * current release, VersionInt encodes it as an integer, the other VersionKey constants keep
 * earlier release keys, and the last two give a minimum version code and a dependency constraint
 * string.
 */
namespace GooglePlayGames
{
    public class PluginVersion
    {
        // plugin versions
        public const string VersionKeyCPP = "00911";
        public const string VersionKeyU5 = "00915";
        public const string VersionKey27Patch = "00927a";
        public const string VersionKeyJarResolver = "00928";
        public const string VersionKeyNativeCRM = "00930";
        public const string VersionKeyJNIStats = "00934";
        public const string VersionKeyJarResolverDLL = "00935";

        // 0.9.36
        /// <summary>
        /// VersionInt reads the digits as hex: 0x936 = 9*256 + 3*16 + 6 = 2358.
        /// </summary>
        public const int VersionInt = 2358;
        public const string VersionString = "0.9.36";

        /// <summary>
        /// Five characters, zero-padded, following the same pattern as the older keys: "00936" for
        /// 0.9.36.
        /// </summary>
        public const string VersionKey = "00936";

        public const int MinGmsCoreVersionCode = 8487000;
        public const string PlayServicesVersionConstraint = "9+";
    }
}
