/*
 * Gives static entry points to device services and device details. Device holds one DeviceServices
 * and one DeviceInfo, and each of their members resolves its interface through
 * Service<T>.GetInstance() at call time. DeviceInfo passes OS, model and idiom queries on to
 * IDeviceInfo and adds a version comparison.
 */
using System;
using SolmeTix.Services;
namespace SolmeTix
{
    public static class Device
    {
        public static readonly DeviceServices Services = new DeviceServices();

        public static readonly DeviceInfo Info = new DeviceInfo();
    }

    public sealed class DeviceServices
    {

        /// <summary>
        /// Internal, so only code in this assembly can create these.
        /// </summary>
        internal DeviceServices()
        {
        }


        public INetworkService NetworkService()
        {
            return Service<INetworkService>.GetInstance();
        }

        public ILocationService LocationService()
        {
            return Service<ILocationService>.GetInstance();
        }

    }

    public sealed class AppServices
    {

        internal AppServices()
        {
        }

    }

    public sealed class DeviceInfo
    {

        IDeviceInfo DefaultDeviceInfo => Service<IDeviceInfo>.GetInstance();

        internal DeviceInfo()
        {
        }

        public string SystemName => DefaultDeviceInfo.OSName;
        public string SystemVersion => DefaultDeviceInfo.OSVersion.ToString();
        /// <summary>
        /// Returns true when the OS version is at least the given parts, compared left to right,
        /// and the first part that differs decides. Example: on OS 14.2, (14, 1) gives true at the
        /// minor part and (15) gives false. On 14.0, (14, 0, 0) gives false because Build is -1.
        /// </summary>
        public bool CheckOsVersion(params int[] version)
        {
            if (version.Length == 0)
                return false;

            // Parts in Version's own Major.Minor.Build.Revision order. Undefined parts read as -1.
            var values = new int[] {
                DefaultDeviceInfo.OSVersion.Major,
                DefaultDeviceInfo.OSVersion.Minor,
                DefaultDeviceInfo.OSVersion.Build,
                DefaultDeviceInfo.OSVersion.Revision};

            // Parts past the fourth are ignored.
            for (int i = 0; i < Math.Min(version.Length, values.Length); i++)
            {
                if (values[i] < version[i])
                    return false;
                if (values[i] > version[i])
                    return true;
            }

            // Every compared part matched, so equality counts as passing.
            return true;
        }

        public string Model => DefaultDeviceInfo.Model;
        public string Manufacturer => DefaultDeviceInfo.Manufacturer;
        public UserInterfaceIdiom UserInterfaceIdiom => DefaultDeviceInfo.UserInterfaceIdiom;
    }

    public interface IApplicationInfo
    {
        string PackageName { get; }
        string InstallId { get; }
        string Name { get; }
        string DisplayName { get; }
        Version Version { get; }
    }

    public interface IDeviceInfo
    {
        string OSName { get; }
        Version OSVersion { get; }
        string Model { get; }
        string Manufacturer { get; }
        UserInterfaceIdiom UserInterfaceIdiom { get; }
    }

    public enum UserInterfaceIdiom
    {
        Unspecified = 0,
        Phone = 1,
        Pad = 2,
        /// <summary>
        /// Implicitly 3, and Wearable is 4.
        /// </summary>
        Desktop,
        Wearable
    }

}
