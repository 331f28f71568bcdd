using System;

namespace SolmeTix
{
    public static class ProjectMetadata
    {
        /// <summary>
        /// Being const, callers in other assemblies keep the value compiled into them.
        /// </summary>
        public const string Version = "2.17.7";
        public const string Copyright = "Copyright © Alex Sample 2018";
    }
}
