/*
 * Logs a user in by sending device, locale and app details to the server's login function and
 * returning the Sesion it answers with, or null on any failure. Login first checks that the given
 * server address forms an absolute http or https URL and only then calls EjecutarLlamadaWebService
 * of the base class, to which the constructor passes the username and password. Each failure is
 * logged or shown to the user as an alert or toast before the method returns null, and all paths
 * converge on the single return at the end.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Renrotix.Nucleo;
using Renrotix.Nucleo.Utilidades;
using Renrotix.Nucleo.Utilidades.Diccionario;
using Renrotix.Nucleo.Modelo.ServicioWeb;
using RestSharp;
using Newtonsoft.Json;

namespace Renrotix.ServicioWeb
{
    public class ServicioWebSesion : ServicioWebBase
    {
        //Función "login"
        public static string FUNCION_LOGIN = "login";

        //Parámetros          
        public static String PARAMETRO_APP = "APP";
        /// <summary>
        /// Together with APP above, these are the query parameter names Login sends: one per
        /// argument except the server address, plus the module name read from Ajustes.
        /// </summary>
        public static String PARAMETRO_APP_VERSION = "APP_VERSION";
        public static String PARAMETRO_EMAIL = "EMAIL";
        public static String PARAMETRO_CPU = "CPU";
        public static String PARAMETRO_SO = "SO";
        public static String PARAMETRO_MARCA = "MARCA";
        public static String PARAMETRO_MODELO = "MODELO";
        public static String PARAMETRO_TELEFONO = "TELEFONO";
        public static String PARAMETRO_IDIOMA = "IDIOMA";
        public static String PARAMETRO_DIVISA = "DIVISA";
        public static String PARAMETRO_ZONA_HORARIA = "ZONA_HORARIA";
        public static String PARAMETRO_NOMBRE_MODULO = "NOMBRE_MODULO";

        /// <summary>
        /// The credentials are only passed to the base class; this class keeps no state of its own.
        /// </summary>
        public ServicioWebSesion(string username, string password) : base(username, password)
        {

        }

        /// <summary>
        /// Función para hacer Login en el servicio web y devolver los datos de la sesión (si es correcto).
        /// </summary>
        /// 
        /// <returns>
        /// si usuario y contraseña son correctos devolvemos datos de sesión, si no devolvemos null.
        /// </returns>

        public async Task<Sesion> Login(string servidor, string email, string app, string version_app, string cpu, string so, string marca, string modelo, string telefono, string idioma, string divisa, string zona_horaria)
        {

            // The server address comes from the argument rather than Ajustes, so it is checked
            // below to be an absolute http or https URL before any request is sent.
            String url = servidor + "/" + ConstantesServiciosWeb.PATH_GENERICOS + "/" + FUNCION_LOGIN;
            Sesion respuesta;


            //Validamos la existencia de la URL
            if (Uri.TryCreate(url, UriKind.Absolute, out Uri uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
            {

                try
				{
                    //Parámetros
                    List<KeyValuePair<string, string>> parametros = new List<KeyValuePair<string, string>>
                    {
                        new KeyValuePair<string, string>(PARAMETRO_APP, app),
                        new KeyValuePair<string, string>(PARAMETRO_APP_VERSION, version_app),
                        new KeyValuePair<string, string>(PARAMETRO_EMAIL, email),
                        new KeyValuePair<string, string>(PARAMETRO_CPU, cpu),
                        new KeyValuePair<string, string>(PARAMETRO_SO, so),
                        new KeyValuePair<string, string>(PARAMETRO_MARCA, marca),
                        new KeyValuePair<string, string>(PARAMETRO_MODELO, modelo),
                        new KeyValuePair<string, string>(PARAMETRO_TELEFONO, telefono),
                        new KeyValuePair<string, string>(PARAMETRO_IDIOMA, idioma),
                        new KeyValuePair<string, string>(PARAMETRO_DIVISA, divisa),
                        new KeyValuePair<string, string>(PARAMETRO_ZONA_HORARIA, zona_horaria),
                        new KeyValuePair<String, String>(PARAMETRO_NOMBRE_MODULO, Ajustes.NombreModulo)
                    };
                    Sesion sesion = await EjecutarLlamadaWebService<Sesion>(url, Method.GET, parametros);
                    
                    //Si el resultado es nulo, lanzamos un error
                    if (sesion == null)
					{
                        Log.e("(ServicioWebSesion) Login", "Respuesta vacía");
						// Thrown inside the try, so the WebServiceException handler below reports
						// an empty answer through the same dialogs as a transport error and the
						// method returns null.
						throw new WebServiceException(Traductor.Traducir("serviciosWeb.error.errorConexion"), (int)CodigoErrorServicioWeb.RespuestaIncorrecta);
                    }

                    // Only a non-null session reaches this assignment; every handler below sets
                    // null instead.
                    respuesta = sesion;
                   
                }
                catch (ServerException error)
                {
                    //mostramos el error
                    UtilidadesDialogos.Alerta(error.Message, error.ErrorCode);

                    //Respuesta de error
                    respuesta = null;
                }
                catch (WebServiceException error)
                {
                    // An unavailable server gets the translated servidorIncorrecto toast instead
                    // of the exception text, lost internet gets a blocking alert, and any other
                    // code a toast with the exception message.
                    switch (error.ErrorCode)
                    {
                        // El servidor no está disponible
                        case (int)CodigoErrorServicioWeb.ServidorIncorrecto:
                            UtilidadesDialogos.Toast(Traductor.Traducir("serviciosWeb.error.servidorIncorrecto"), error.ErrorCode);
                            break;

                        //Sin conexión a internet
                        case (int)CodigoErrorServicioWeb.NoInternet:
                            UtilidadesDialogos.Alerta(error.Message, error.ErrorCode);
                            break;

                        default:
                            UtilidadesDialogos.Toast(error.Message, error.ErrorCode);
                            break;
                    }

                    //Respuesta de error
                    respuesta = null;
                }
                catch (JsonException error)
                {
                    Log.e("(ServicioWebSesion) Login", "Error Json", error);
                    // Malformed JSON is shown with the generic connection message, not the
                    // parser's text.
                    UtilidadesDialogos.Toast(Traductor.Traducir("serviciosWeb.error.errorConexion"), (int)CodigoErrorServicioWeb.ErrorJson);

                    //Respuesta de error
                    respuesta = null;
                }
                catch (Exception error)
                {
                    Log.e("(ServicioWebSesion) Login", "Error interno", error);
                    // Any other failure is shown with the generic internal-error message and the
                    // ErrorInterno code.
                    UtilidadesDialogos.Toast(Traductor.Traducir("serviciosWeb.error.errorInterno"), (int)CodigoErrorServicioWeb.ErrorInterno);
                  
                    //Respuesta de error
                    respuesta = null;
                }
            }
            else
			{
                // Reached when the server value is not an absolute URL, such as a bare host name
                // without a scheme, or uses a scheme other than http or https; no request is sent
                // in that case.
                Log.e("(ServicioWebSesion) Login", "No se ha podido crear la url");
                UtilidadesDialogos.Toast(Traductor.Traducir("serviciosWeb.error.servidorIncorrecto"), (int)CodigoErrorServicioWeb.ServidorIncorrecto);

                //Respuesta de error
                respuesta = null;
            }

            // Single exit: respuesta is definitely assigned on every path because the success
            // branch, each catch and the else branch all set it.
            return respuesta;
        }
    }
}
