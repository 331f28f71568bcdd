using System;
using SolmeTix.Services;
namespace SolmeTix
{
    public static class App
    {
        /// <summary>
        /// Resolved from the container on every access and never cached, so registration must
        /// happen before first use.
        /// </summary>
        static IApplicationInfo Manager => Container.GetInstance<IApplicationInfo>();

        public static IAppKeyValueStore Settings => Container.GetInstance<IAppKeyValueStore>();
        public static string InstallId => Manager.InstallId;
        public static string PackageName => Manager.PackageName;
        public static string Name => Manager.Name;
        public static string DisplayName => Manager.DisplayName;
        public static Version Version => Manager.Version;
        /// <summary>
        /// Version.Build is -1 when the version string has only major and minor parts.
        /// </summary>
        public static int BuildNumber => Manager.Version.Build;
    }
}
