/*
 * Downloads a document's content from the server as a Base 64 string through two methods that send
 * the same GET request and differ in how failures reach the user. DescargarBinarioDocumento turns
 * failures into alerts or toasts, while DescargarBinarioDocumentoSegundoPlano only logs JSON and
 * unexpected errors. Both return null on any caught failure, so callers must test for null instead
 * of catching exceptions.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using Renrotix.Nucleo;
using Renrotix.Nucleo.Utilidades;
using Renrotix.Nucleo.Utilidades.Diccionario;
using Renrotix.Nucleo.Modelo.ServicioWeb;
using RestSharp;
using Newtonsoft.Json;


namespace Renrotix.ServicioWeb
{
	public class ServicioWebDocumento : ServicioWebBase
	{
        //Función "descarga"
		public static string FUNCION_DESCARGA_DOCUMENTO = "descarga";

		//Parámetros 
        public static String PARAMETRO_NOMBRE_MODULO = "NOMBRE_MODULO";

        /// <summary>
        /// Función que devuelve un fichero en Base 64
        /// </summary>
        /// <returns></returns>
        public async Task<String> DescargarBinarioDocumento(long idDocumento)
		{
            // The id becomes the last path segment, so document 42 is requested at the server
            // address, the document path constant, descarga and 42, joined by slashes.
            String url = Ajustes.UrlServidor + "/" + ConstantesServiciosWeb.PATH_DOCUMENTO + "/" + FUNCION_DESCARGA_DOCUMENTO + "/" + idDocumento;
            // The URL is built before the try, so an exception raised while building it reaches
            // the caller instead of becoming null.
            try
			{
                //Parámetros
                List<KeyValuePair<string, string>> parametros = new List<KeyValuePair<string, string>>
                {
                    new KeyValuePair<String, String>(PARAMETRO_NOMBRE_MODULO, Ajustes.NombreModulo)
                };

                //Llamada al WS
                String respuesta = await EjecutarLlamadaWebService<String>(url, Method.GET, parametros);

                //Si el resultado es nulo, lanzamos un error
                if (respuesta == null)
				{
                    Log.e("(ServicioWebDocumento) DescargarBinarioDocumento", "Respuesta vacía");
					// Thrown inside the try, so the WebServiceException handler of this same
					// method catches it and an empty response ends in a dialog and a null result.
					throw new WebServiceException(Traductor.Traducir("serviciosWeb.error.errorConexion"), (int)CodigoErrorServicioWeb.RespuestaIncorrecta);
                }

                return respuesta;
            }
			catch (ServerException error)
			{
				// Server code 4 is swallowed without any dialog; every other server code is shown
				// as an alert with its message.
				switch (error.ErrorCode)
				{
					case 4:
						break;

					default:
                        //Mostramos el error
                        UtilidadesDialogos.Alerta(error.Message, error.ErrorCode);
                        break;
				}

                return null;
			}
			catch (WebServiceException error)
			{
				// Lost internet gets a blocking alert; any other transport error gets a toast.
				switch (error.ErrorCode)
				{
					//Sin conexión a internet
					case (int)CodigoErrorServicioWeb.NoInternet:
                        //Mostramos el error
                        UtilidadesDialogos.Alerta(error.Message, error.ErrorCode);
                        break;

					default:
                        //Mostramos el error
                        UtilidadesDialogos.Toast(error.Message, error.ErrorCode);
                        break;
				}

                return null;
            }
			catch (JsonException error)
			{
                Log.e("(ServicioWebDocumento) DescargarBinarioDocumento", "Error Json", error);
                // Shows the generic connection message rather than the parser's text, tagged with
                // the ErrorJson code.
                UtilidadesDialogos.Toast(Traductor.Traducir("serviciosWeb.error.errorConexion"), (int)CodigoErrorServicioWeb.ErrorJson);
                return null;
            }
            catch (Exception error)
			{
                // Catch-all kept last, since C# rejects any more specific catch written after it.
                Log.e("(ServicioWebDocumento) DescargarBinarioDocumento", "Error interno", error);
                UtilidadesDialogos.Toast(Traductor.Traducir("serviciosWeb.error.errorInterno"), (int)CodigoErrorServicioWeb.ErrorInterno);
                return null;
            }
        }

        /// <summary>
        /// Función que devuelve un fichero en Base 64
        /// </summary>
        /// <returns></returns>
        public async Task<String> DescargarBinarioDocumentoSegundoPlano(long idDocumento)
        {
            String url = Ajustes.UrlServidor + "/" + ConstantesServiciosWeb.PATH_DOCUMENTO + "/" + FUNCION_DESCARGA_DOCUMENTO + "/" + idDocumento;
            try
            {
                //Parámetros
                List<KeyValuePair<string, string>> parametros = new List<KeyValuePair<string, string>>
                {
                    new KeyValuePair<String, String>(PARAMETRO_NOMBRE_MODULO, Ajustes.NombreModulo)
                };

                //Llamada al WS
                String respuesta = await EjecutarLlamadaWebService<String>(url, Method.GET, parametros);

                //Si el resultado es nulo, lanzamos un error
                if (respuesta == null)
                {
                    Log.e("(ServicioWebDocumento) DescargarBinarioDocumento", "Respuesta vacía");
                    // Caught by the silent handler below, so an empty response leaves only this
                    // log line and a null result.
                    throw new WebServiceException(Traductor.Traducir("serviciosWeb.error.errorConexion"), (int)CodigoErrorServicioWeb.RespuestaIncorrecta);
                }

                return respuesta;
            }
            catch (ServerException)
            {
                // Server and transport errors return null with no dialog and no log entry in this
                // method.
                return null;
            }
            catch (WebServiceException)
            {
                return null;
            }
            catch (JsonException error)
            {
                // Logged, but the user still sees nothing.
                Log.e("(ServicioWebDocumento) DescargarBinarioDocumento", "Error Json", error);
                return null;
            }
            catch (Exception error)
            {
                Log.e("(ServicioWebDocumento) DescargarBinarioDocumento", "Error interno", error);
                return null;
            }
        }
    }
}
