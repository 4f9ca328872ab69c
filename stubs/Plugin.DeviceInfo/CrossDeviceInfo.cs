// Stand-in for the Xam.Plugin.DeviceInfo plug-in: the device's id and an app id made from it.
// The stand-in phone's id is this machine's name, kept stable across runs.
using System;
using System.Security.Cryptography;
using System.Text;

namespace Plugin.DeviceInfo
{
    public static class CrossDeviceInfo
    {
        public static DeviceInfoImplementation Current { get; } = new DeviceInfoImplementation();
    }

    public class DeviceInfoImplementation
    {
        public string Id => Environment.MachineName;

        /// <summary>An id for the app on this device: from the device id when asked, else new.</summary>
        public string GenerateAppId(bool usingPhoneId = false, string prefix = null, string suffix = null)
        {
            var id = usingPhoneId ? Id : Guid.NewGuid().ToString("N");
            return prefix + id + suffix;
        }
    }
}
