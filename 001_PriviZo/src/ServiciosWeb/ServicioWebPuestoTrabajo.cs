/*
 * Fetches the work positions free in one space on one date with a single GET call. Errors follow
 * the same pattern as the other service classes: they are caught here, shown to the user as an
 * alert or toast, and turned into a null return.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Renrotix.Nucleo;
using Renrotix.Nucleo.Utilidades;
using Renrotix.Nucleo.Utilidades.Diccionario;
using Renrotix.ServicioWeb;
using PriviZo.Nucleo.Modelo;
using PriviZo.Nucleo.Modelo.ServicioWeb;
using Newtonsoft.Json;
using RestSharp;

namespace PriviZo.ServiciosWeb
{
    public class ServicioWebPuestoTrabajo : Renrotix.ServicioWeb.ServicioWebBase
    {
        public const string PARAMETRO_ID_ESPACIO = "ID_ESPACIO";
        public const string PARAMETRO_FECHA = "FECHA";

        /// <summary>
        /// Returns the server's list, which may be empty, or null when any error occurred and the
        /// user was already notified.
        /// </summary>
        public async Task<List<PuestoTrabajo>> GetListaPuestosTrabajoDisponibles(long idEspacio, DateTime fechaSeleccionada)
        {
            string url = Ajustes.UrlServidor + "/" + ConstantesServiciosWebPerso.PATH_PT;
            try
            {
                List<KeyValuePair<string, string>> parametros = new List<KeyValuePair<string, string>>();
                // The id is sent as its decimal text, for example 12 becomes "12".
                parametros.Add(new KeyValuePair<string, string>(PARAMETRO_ID_ESPACIO, idEspacio.ToString()));
                // The date text comes from UtilidadesFormateoDatos.ConvertirFechaAString, so the
                // server must accept that helper's format.
                parametros.Add(new KeyValuePair<string, string>(PARAMETRO_FECHA, UtilidadesFormateoDatos.ConvertirFechaAString(fechaSeleccionada)));
                var respuesta = await EjecutarLlamadaWebService<List<PuestoTrabajo>>(url,Method.GET, parametros);

                // A null body is rethrown as a WebServiceException with code RespuestaIncorrecta,
                // which the handler below shows as a toast.
                if (respuesta == null)
                {
                    Log.e("(" + nameof(ServicioWebPuestoTrabajo) + ") " + nameof(GetListaPuestosTrabajoDisponibles), "Respuesta nula");
                    throw new WebServiceException(Traductor.Traducir("serviciosWeb.error.errorConexion"), (int)CodigoErrorServicioWeb.RespuestaIncorrecta);
                }

                return respuesta;
            }
            catch (ServerException ex)
            {
                UtilidadesDialogos.Alerta(ex.Message, ex.ErrorCode);
            }
            catch (WebServiceException ex)
            {
                if (ex.ErrorCode == (int)CodigoErrorServicioWeb.NoInternet)
                {
                    UtilidadesDialogos.Alerta(ex.Message, ex.ErrorCode);
                }
                else
                {
                    UtilidadesDialogos.Toast(ex.Message, ex.ErrorCode);
                }
            }
            catch (JsonException jEx)
            {
                Log.e("(" + nameof(ServicioWebPuestoTrabajo) + ") " + nameof(GetListaPuestosTrabajoDisponibles), "Error Json", jEx);
                UtilidadesDialogos.Toast(Traductor.Traducir("serviciosWeb.error.errorConexion"), (int)CodigoErrorServicioWeb.ErrorJson);
            }
            catch (Exception ex)
            {
                Log.e("(" + nameof(ServicioWebPuestoTrabajo) + ") " + nameof(GetListaPuestosTrabajoDisponibles), "Error interno", ex);
                UtilidadesDialogos.Toast(Traductor.Traducir("serviciosWeb.error.errorInterno"), (int)CodigoErrorServicioWeb.ErrorInterno);
            }
            // Only reached after a handler ran; a successful call returns from inside the try.
            return null;
        }

    }


}
