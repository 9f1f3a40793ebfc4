/*
 * Reads, creates and cancels a user's work-position bookings through three service calls. The list
 * query returns null on failure, like the other service classes. The create and cancel calls
 * return the server's bool and fall back to false after any caught error. A false result can
 * therefore mean either a refusal from the server or a failure already shown to the user. Every
 * error is handled inside the method, with an alert for missing internet and a toast otherwise.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Renrotix.Nucleo;
using Renrotix.Nucleo.Utilidades;
using Renrotix.Nucleo.Utilidades.Diccionario;
using Renrotix.ServicioWeb;
using PriviZo.Nucleo.Modelo.ServicioWeb;
using Newtonsoft.Json;
using RestSharp;

namespace PriviZo.ServiciosWeb
{
    public class ServicioWebReservaPuestoTrabajo : Renrotix.ServicioWeb.ServicioWebBase
    {
        /// <summary>
        /// Resolves to &lt;PATH_GENERAL&gt;/appPt/pt/reserva/usuario, with PATH_GENERAL taken from
        /// ConstantesServiciosWeb.
        /// </summary>
        public static string PATH_RESERVA_PUESTOS_USUARIO = ConstantesServiciosWebPerso.PATH_RESERVA_PUESTO + "/usuario";
        public const string PARAMETRO_FECHA_RESERVA_DESDE = "FECHA_RESERVA_DESDE";
        public const string PARAMETRO_FECHA_RESERVA_HASTA = "FECHA_RESERVA_HASTA";


        /// <summary>
        /// Unlike ServicioWebPuestoTrabajo, the dates arrive already as text and are sent
        /// unchanged, so formatting them is the caller's job.
        /// </summary>
        public async Task<List<ReservaPuestoTrabajo>> GetListaReservasUsuario(string fechaReservaDesde, string fechaReservaHasta)
        {
            string url = Ajustes.UrlServidor + "/" + PATH_RESERVA_PUESTOS_USUARIO;
            try
            {
                List<KeyValuePair<string, string>> parametros = new List<KeyValuePair<string, string>>();
                parametros.Add(new KeyValuePair<string, string>(PARAMETRO_FECHA_RESERVA_DESDE, fechaReservaDesde));
                parametros.Add(new KeyValuePair<string, string>(PARAMETRO_FECHA_RESERVA_HASTA, fechaReservaHasta));
                // On success the list may be empty; null comes back only after a caught error,
                // including the null-body case checked next.
                var respuesta = await EjecutarLlamadaWebService<List<ReservaPuestoTrabajo>>(url,Method.GET, parametros);

                if (respuesta == null)
                {
                    Log.e("(" + nameof(ServicioWebReservaPuestoTrabajo) + ") " + nameof(GetListaReservasUsuario), "Respuesta nula");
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
                Log.e("(" + nameof(ServicioWebReservaPuestoTrabajo) + ") " + nameof(GetListaReservasUsuario), "Error Json", jEx);
                UtilidadesDialogos.Toast(Traductor.Traducir("serviciosWeb.error.errorConexion"), (int)CodigoErrorServicioWeb.ErrorJson);
            }
            catch (Exception ex)
            {
                Log.e("(" + nameof(ServicioWebReservaPuestoTrabajo) + ") " + nameof(GetListaReservasUsuario), "Error interno", ex);
                UtilidadesDialogos.Toast(Traductor.Traducir("serviciosWeb.error.errorInterno"), (int)CodigoErrorServicioWeb.ErrorInterno);
            }
            return null;
        }


        /// <summary>
        /// Posts the whole booking as the request body; the reply is read as a bool.
        /// </summary>
        public async Task<bool> AltaReservaPuestoTrabajo(ReservaPuestoTrabajo reserva)
        {
            string url = Ajustes.UrlServidor + "/" + ConstantesServiciosWebPerso.PATH_RESERVA_PUESTO;
            try
            {
                // No null check here: the call is typed bool, so the only failures are exceptions,
                // which the handlers below catch.
                return await EjecutarLlamadaWebService<bool>(url, Method.POST, reserva);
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
                Log.e("(" + nameof(ServicioWebReservaPuestoTrabajo) + ") " + nameof(AltaReservaPuestoTrabajo), "Error Json", jEx);
                UtilidadesDialogos.Toast(Traductor.Traducir("serviciosWeb.error.errorConexion"), (int)CodigoErrorServicioWeb.ErrorJson);
            }
            catch (Exception ex)
            {
                Log.e("(" + nameof(ServicioWebReservaPuestoTrabajo) + ") " + nameof(AltaReservaPuestoTrabajo), "Error interno", ex);
                UtilidadesDialogos.Toast(Traductor.Traducir("serviciosWeb.error.errorInterno"), (int)CodigoErrorServicioWeb.ErrorInterno);
            }
            // False after a handler has shown an error, which the caller cannot tell apart from a
            // false reply from the server.
            return false;
        }


        /// <summary>
        /// Internal, so only code in this assembly can call it; the booking is named by id in the
        /// URL and no body is sent.
        /// </summary>
        internal async Task<bool> CancelarReservaPuestoTrabajo(long idReserva)
        {
            // For idReserva 42 the URL ends in /appPt/pt/reserva/42, the same base path that
            // AltaReservaPuestoTrabajo posts to without an id.
            string url = Ajustes.UrlServidor + "/" + ConstantesServiciosWebPerso.PATH_RESERVA_PUESTO + "/" + idReserva;
            try
            {
                // Uses POST, like creation; the two calls differ in the trailing id and the
                // missing body.
                return await EjecutarLlamadaWebService<bool>(url, Method.POST);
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
                Log.e("(" + nameof(ServicioWebReservaPuestoTrabajo) + ") " + nameof(AltaReservaPuestoTrabajo), "Error Json", jEx);
                UtilidadesDialogos.Toast(Traductor.Traducir("serviciosWeb.error.errorConexion"), (int)CodigoErrorServicioWeb.ErrorJson);
            }
            catch (Exception ex)
            {
                Log.e("(" + nameof(ServicioWebReservaPuestoTrabajo) + ") " + nameof(AltaReservaPuestoTrabajo), "Error interno", ex);
                UtilidadesDialogos.Toast(Traductor.Traducir("serviciosWeb.error.errorInterno"), (int)CodigoErrorServicioWeb.ErrorInterno);
            }
            // Same fallback as AltaReservaPuestoTrabajo: false also covers errors already shown to
            // the user.
            return false;
        }

    }

}
