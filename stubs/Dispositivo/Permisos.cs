// Sustituto de Plugin.Permissions para esta máquina: no tiene cámara, así que todo permiso está denegado.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
    public enum Permission
    {
        Unknown,
        Camera
    }

    public enum PermissionStatus
    {
        Denied,
        Disabled,
        Granted,
        Restricted,
        Unknown
    }
}

namespace Plugin.Permissions
{
    public class CrossPermissions
    {
        public static CrossPermissions Current { get; } = new CrossPermissions();

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permiso)
        {
            return Task.FromResult(PermissionStatus.Denied);
        }

        public Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permiso)
        {
            return Task.FromResult(false);
        }

        /// <summary>
        /// Every permission comes back Denied with no prompt; Plugin.Permissions asks the user and
        /// returns the real status.
        /// </summary>
        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permisos)
        {
            return Task.FromResult(permisos.Distinct().ToDictionary(p => p, p => PermissionStatus.Denied));
        }
    }
}
