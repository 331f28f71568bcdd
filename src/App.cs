/*
 * Static access to app identity and settings. Each property asks Container for IApplicationInfo or
 * IAppKeyValueStore on every read, so nothing is cached here.
 */
using System;
using SolmeTix.Services;
namespace SolmeTix
{
    public static class App
    {
        static IApplicationInfo ApplicationInfo => Container.GetInstance<IApplicationInfo>();

        public static IAppKeyValueStore Settings => Container.GetInstance<IAppKeyValueStore>();
        public static string InstallId => ApplicationInfo.InstallId;
        public static string PackageName => ApplicationInfo.PackageName;
        public static string Name => ApplicationInfo.Name;
        public static string DisplayName => ApplicationInfo.DisplayName;
        public static Version Version => ApplicationInfo.Version;
        /// <summary>
        /// Build is -1 when Version has fewer than three parts.
        /// </summary>
        public static int BuildNumber => ApplicationInfo.Version.Build;
    }
}
