// Sustituto de Plugin.DeviceInfo: los datos de esta máquina en lugar de los de un teléfono.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Plugin.DeviceInfo
{
    public class CrossDeviceInfo
    {
        public static CrossDeviceInfo Current { get; } = new CrossDeviceInfo();

        /// <summary>
        /// Id here comes from this machine rather than the phone's own identifier.
        /// </summary>
        public string Id { get; } = Leer("/etc/machine-id") ?? Environment.MachineName;

        public string Version { get; } = Environment.OSVersion.VersionString;

        public string Manufacturer { get; } = Leer("/sys/class/dmi/id/sys_vendor") ?? RuntimeInformation.OSDescription;

        public string Model { get; } = Leer("/sys/class/dmi/id/product_name") ?? RuntimeInformation.OSArchitecture.ToString();

        private static string Leer(string fichero)
        {
            return File.Exists(fichero) ? File.ReadAllText(fichero).Trim() : null;
        }
    }
}
