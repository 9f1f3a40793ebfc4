/*
 * Wraps GET calls for spaces: each method builds a URL from Ajustes.UrlServidor and a path
 * constant, calls EjecutarLlamadaWebService from the base class, and returns the deserialized
 * result. Every failure is caught inside the method, logged where noted, shown to the user as an
 * alert or toast, and turned into a null return. Callers therefore need only a null check and must
 * not show their own error. A null response also counts as a failure: the method throws it into
 * the same catch chain.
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
    public class ServicioWebEspacio : Renrotix.ServicioWeb.ServicioWebBase
    {
        /// <summary>
        /// Query parameter names; the server reads these keys, so renaming them changes the
        /// request.
        /// </summary>
        public const string PARAMETRO_FLEXIBLE = "FLEXIBLE";
        public const string PARAMETRO_NOMBRE_MODULO = "NOMBRE_MODULO";

        public async Task<List<Espacio>> GetEspaciosDisponiblesConPT()
        {
            string url = Ajustes.UrlServidor + "/" + ConstantesServiciosWebPerso.PATH_ESPACIO;
            try
            {
                List<KeyValuePair<string, string>> parametros = new List<KeyValuePair<string, string>>();
                // Sends FLEXIBLE=S on every call; nothing here sends another value.
                parametros.Add(new KeyValuePair<string, string>(PARAMETRO_FLEXIBLE, "S"));
                // Empty or default until SolmeVan.Init has run.
                parametros.Add(new KeyValuePair<string, string>(PARAMETRO_NOMBRE_MODULO, Ajustes.NombreModulo));
                // Parameters go as key/value pairs with GET; their encoding is left to
                // EjecutarLlamadaWebService.
                var respuesta = await EjecutarLlamadaWebService<List<Espacio>>(url,Method.GET, parametros);

                if (respuesta == null)
                {
                    Log.e("(" + nameof(ServicioWebEspacio) + ") " + nameof(GetEspaciosDisponiblesConPT), "Respuesta nula");
                    // This throw is caught by the WebServiceException handler below; its code is
                    // not NoInternet, so the user gets a toast and the method returns null.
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
                // Only a missing connection gets an alert; every other web service error code gets
                // a toast.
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
                Log.e("(" + nameof(ServicioWebEspacio) + ") " + nameof(GetEspaciosDisponiblesConPT), "Error Json",jEx);
                UtilidadesDialogos.Toast(Traductor.Traducir("serviciosWeb.error.errorConexion"), (int)CodigoErrorServicioWeb.ErrorJson);
            }
            catch (Exception ex)
            {
                // The general Exception handler must stay last, because C# rejects a general catch
                // placed before more specific ones.
                Log.e("(" + nameof(ServicioWebEspacio) + ") " + nameof(GetEspaciosDisponiblesConPT), "Error interno",ex);
                UtilidadesDialogos.Toast(Traductor.Traducir("serviciosWeb.error.errorInterno"), (int)CodigoErrorServicioWeb.ErrorInterno);
            }
            // Reached only after a handler has already told the user, so null means failure with
            // no further reporting needed.
            return null;

        }

        /// <summary>
        /// Last URL segment of the base-space request, giving
        /// &lt;UrlServidor&gt;/&lt;PATH_GENERAL&gt;/appPt/usuario/espacioBase.
        /// </summary>
        public static string FUNCION_ESPACIO_BASE = "espacioBase";

        /// <summary>
        /// Obtiene el espacio base del usuario.
        /// </summary>
        public async Task<Dictionary<string, string>> GetEspacioBaseUsuario()
        {
            string url = Ajustes.UrlServidor + "/" + ConstantesServiciosWebPerso.PATH_USUARIO + "/" + FUNCION_ESPACIO_BASE;
            try
            {
                // Called without a parameter list, unlike GetEspaciosDisponiblesConPT.
                var respuesta = await EjecutarLlamadaWebService<Dictionary<string, string>>(url, Method.GET);

                // Same rule as above: a null body becomes a RespuestaIncorrecta toast and a null
                // return.
                if (respuesta == null)
                {
                    Log.e("(" + nameof(ServicioWebEspacio) + ") " + nameof(GetEspacioBaseUsuario), "Respuesta nula");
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
                Log.e("(" + nameof(ServicioWebEspacio) + ") " + nameof(GetEspaciosDisponiblesConPT), "Error Json", jEx);
                UtilidadesDialogos.Toast(Traductor.Traducir("serviciosWeb.error.errorConexion"), (int)CodigoErrorServicioWeb.ErrorJson);
            }
            catch (Exception ex)
            {
                Log.e("(" + nameof(ServicioWebEspacio) + ") " + nameof(GetEspaciosDisponiblesConPT), "Error interno", ex);
                UtilidadesDialogos.Toast(Traductor.Traducir("serviciosWeb.error.errorInterno"), (int)CodigoErrorServicioWeb.ErrorInterno);
            }
            return null;

        }
    }
}
