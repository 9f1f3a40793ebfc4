using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Renrotix.Nucleo.Utilidades
{
    /// <summary>
    /// Clase de utilidades para la seguridad de la aplicacion.
    /// </summary>
    public class UtilidadesSeguridad
    {
        
        /// <summary>
        /// Comprueba el permiso de camara.
        /// </summary>
        /// <returns></returns>
        public static async Task<bool> ComprobarPermisoCamara()
        {
            return await ComprobarPermiso(Permission.Camera);
        }

        /// <summary>
        /// Solicita el permiso de camara.
        /// </summary>
        /// <returns></returns>
        public static async Task<bool> SolicitarPermisoCamara()
        {
            return await SolicitarPermiso(Permission.Camera);
        }

        /// <summary>
        /// Comprueba y solicita el permiso de camara.
        /// </summary>
        /// <returns></returns>
        public static async Task<bool> ComprobarYSolicitarPermisoCamara()
        {
            return await ComprobarYSolicitarPermiso(Permission.Camera);
        }
        
        /// <summary>
        /// Comprueba y solicita un permiso.
        /// </summary>
        /// <param name="permiso"></param>
        /// <param name="mensajeExplicacion"></param>
        private static async Task<bool> ComprobarYSolicitarPermiso(Permission permiso, string mensajeExplicacion = null)
        {
            // The request is made only when the permission is not already granted, so the user is
            // not prompted again.
            var status = await CrossPermissions.Current.CheckPermissionStatusAsync(permiso);
            if (status != PermissionStatus.Granted)
            {
                // The explanation is shown only when the platform asks for a rationale and a
                // message was given; the camera wrapper passes none, so it never shows.
                if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(permiso) && !String.IsNullOrWhiteSpace(mensajeExplicacion))
                {
                    await UtilidadesDialogos.AlertaAsync(mensajeExplicacion);
                }
                
                // The status from the request replaces the checked one; any result other than
                // Granted makes the method return false.
                var results = await CrossPermissions.Current.RequestPermissionsAsync(new[] { permiso });
                status = results[permiso];
            }

            if (status == PermissionStatus.Granted)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Comprueba un permiso.
        /// </summary>
        /// <param name="permiso"></param>
        /// <returns></returns>
        private static async Task<bool> ComprobarPermiso(Permission permiso)
        {
            var status = await CrossPermissions.Current.CheckPermissionStatusAsync(permiso);

            if(status == PermissionStatus.Granted)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Solicita un permiso.
        /// </summary>
        /// <param name="permiso"></param>
        /// <returns></returns>
        private static async Task<bool> SolicitarPermiso(Permission permiso)
        {
            // This asks the user directly without checking the current status first.
            Dictionary<Permission, PermissionStatus> map = await CrossPermissions.Current.RequestPermissionsAsync(permiso);

            // A missing entry in the result map counts as not granted instead of throwing.
            return map.ContainsKey(permiso) && map[permiso] == PermissionStatus.Granted;
        }
    }
}
