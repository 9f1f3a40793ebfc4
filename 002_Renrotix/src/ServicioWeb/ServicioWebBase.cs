/*
 * Sends JSON REST requests through RestSharp and turns every outcome into either the payload of
 * the server's response envelope or a typed exception. Subclasses call the four-argument
 * EjecutarLlamadaWebService, which checks connectivity, builds the request with authentication and
 * app headers, adds query parameters and a JSON body, runs it and inspects the result. The
 * Converters list is shared by body serialization and response deserialization, so a converter
 * added there affects both directions. Transport and HTTP failures become WebServiceException with
 * a CodigoErrorServicioWeb code, while a non-Ok code inside a parsed envelope becomes
 * ServerException.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json;
using RestSharp;
using RestSharp.Authenticators;
using Renrotix.Nucleo;
using Renrotix.Nucleo.Modelo.ServicioWeb;
using Renrotix.Nucleo.Utilidades;
using Renrotix.Nucleo.Utilidades.Diccionario;

namespace Renrotix.ServicioWeb
{
    public abstract class ServicioWebBase
    {
        private static readonly string APPLICATION_JSON = "application/json";
        private static readonly string HEADER_PARAM_AUTHORIZATION = "Authorization";
        private static readonly string HEADER_PARAM_VERSION_APP = "VersionApp";
        private static readonly string HEADER_PARAM_IDIOMA = "IdiomaApp";

        public List<JsonConverter> Converters { get; set; }

        /// <summary>
        /// Only the username/password constructor sets this; when it is null, each request carries
        /// the stored session token in the Authorization header instead.
        /// </summary>
        private readonly IAuthenticator Authenticator;

        /// <summary>
        /// These defaults are read from Ajustes when the instance is created, so later changes to
        /// the settings do not reach an existing instance unless the properties are reassigned.
        /// </summary>
        public int RequestTimeout { get; set; } = Ajustes.RequestTimeOut;

        public int ReadWriteTimeout { get; set; } = Ajustes.ReadWriteTimeout;

        /// <summary>
        /// Registers the date and time converters by default; the credentials constructor chains
        /// here, so it gets the same converters.
        /// </summary>
        public ServicioWebBase()
        {
            Converters = new List<JsonConverter>
            {
                UtilidadesJson.DateTimeJsonConverter,
                UtilidadesJson.TimeSpanToDateJsonConverter
            };
        }

        public ServicioWebBase(string username, string password) : this()
        {
            Authenticator = new HttpBasicAuthenticator(username, password);
        }

        /// <summary>
        /// Returns an empty array rather than null when the list is null or empty, so the Json.NET
        /// calls always get a valid converter array.
        /// </summary>
        private JsonConverter[] GetConverters()
        {
            var convertersArray = new JsonConverter[0];

            if (Converters != null && Converters.Count > 0)
            {
                convertersArray = Converters.ToArray();
            }

            return convertersArray;
        }

        /// <summary>
        /// The parameter name is the JSON content type, which RestSharp uses as the content type of
        /// a request body.
        /// </summary>
        private void SetCuerpoJson(RestRequest request, object cuerpo)
        {
            JsonConverter[] convertersArray = GetConverters();

            // Seteamos el cuerpo
            request.AddParameter(APPLICATION_JSON, JsonConvert.SerializeObject(cuerpo, convertersArray), ParameterType.RequestBody);
        }

        /// <summary>
        /// Every response is expected to be wrapped in a RespuestaWS envelope; Json.NET exceptions
        /// on malformed content are not caught here and reach the caller of
        /// EjecutarLlamadaWebService.
        /// </summary>
        private RespuestaWS<T> GetContenidoRespuesta<T>(IRestResponse response)
        {
            JsonConverter[] convertersArray = GetConverters();

            return JsonConvert.DeserializeObject<RespuestaWS<T>>(response.Content, convertersArray);
        }

        /// <summary>
        /// The shorter overloads differ only in whether they pass the query parameters and the body
        /// as null; null means that part is not added.
        /// </summary>
        public async Task<T> EjecutarLlamadaWebService<T>(string url, Method metodo)
        {
            return await EjecutarLlamadaWebService<T>(url, metodo, null, null);
        }

        public async Task<T> EjecutarLlamadaWebService<T>(string url, Method metodo, List<KeyValuePair<string, string>> parametros)
        {
            return await EjecutarLlamadaWebService<T>(url, metodo, parametros, null);
        }

        public async Task<T> EjecutarLlamadaWebService<T>(string url, Method metodo, object cuerpo)
        {
            return await EjecutarLlamadaWebService<T>(url, metodo, null, cuerpo);
        }

        public async Task<T> EjecutarLlamadaWebService<T>(string url, Method metodo, List<KeyValuePair<string, string>> parametros, object cuerpo)
        {
            // Fails before any request is built, so offline calls never reach RestSharp and always
            // carry the NoInternet code.
            if (!UtilidadesServicioWeb.HayConexion())
            {
                Log.e($"({GetType().Name}) EjecutarLlamadaWebService", $"No hay acceso a internet");
                throw new WebServiceException(Traductor.Traducir("serviciosWeb.error.noConexion"), (int)CodigoErrorServicioWeb.NoInternet);
            }

            IRestClient client = new RestClient(url);
            RestRequest request = new RestRequest(metodo)
            {
                Timeout = RequestTimeout,
                ReadWriteTimeout = ReadWriteTimeout,
                RequestFormat = DataFormat.Json
            };

            // Basic credentials take precedence: when they are set, the session token is not sent.
            if (Authenticator != null)
            {
                client.Authenticator = Authenticator;
            }
            else
            {
                request.AddHeader(HEADER_PARAM_AUTHORIZATION, Ajustes.TokenSesion);
            }

            // Añadimos las cabeceras necesarias
            request.AddHeader(HEADER_PARAM_VERSION_APP, Ajustes.VersionApp);
            request.AddHeader(HEADER_PARAM_IDIOMA, Ajustes.Idioma);


            // Llamamos al servicio web y procesamos la respuesta
            if (parametros != null && parametros.Count > 0)
            {
                // Each pair becomes a query-string parameter; this is how ServicioWebConstante
                // sends the module name.
                foreach (var param in parametros)
                {
                    request.AddQueryParameter(param.Key, param.Value);
                }
            }

            if (cuerpo != null)
            {
                SetCuerpoJson(request, cuerpo);
            }

            var response = await client.ExecuteAsync(request);

            // Comprobamos los códigos de error HTTP
            if (response == null)
            {
                Log.e($"({GetType().Name}) EjecutarLlamadaWebService", $"Respuesta nula");
                throw new WebServiceException(Traductor.Traducir("serviciosWeb.error.falloConexion"), (int)CodigoErrorServicioWeb.ErrorInterno);
            }

            // Failures are sorted in two passes, first by transport status and then by HTTP
            // status. Example: a completed call that returns 500 matches nothing in the first
            // switch and reaches the default, giving FalloConexion, while a 504 gives Timeout.
            if (!response.IsSuccessful)
            {
                Log.e($"({GetType().Name}) EjecutarLlamadaWebService", $"Fallo en la llamada: {response.ErrorMessage ?? response.StatusDescription}");

                switch (response.ResponseStatus)
                {
                    case ResponseStatus.TimedOut: throw new WebServiceException(Traductor.Traducir("serviciosWeb.error.timeout"), (int)CodigoErrorServicioWeb.Timeout);
                    case ResponseStatus.Error:
                    case ResponseStatus.Aborted: throw new WebServiceException(Traductor.Traducir("serviciosWeb.error.falloConexion"), (int)CodigoErrorServicioWeb.FalloConexion);
                }

                // Every branch of this switch throws, so nothing below runs for an unsuccessful
                // response.
                switch (response.StatusCode)
                {
                    case HttpStatusCode.NotFound: throw new WebServiceException(Traductor.Traducir("serviciosWeb.error.paginaNoEncontrada"), (int)CodigoErrorServicioWeb.ServidorIncorrecto);
                    case HttpStatusCode.RequestTimeout:
                    case HttpStatusCode.GatewayTimeout: throw new WebServiceException(Traductor.Traducir("serviciosWeb.error.timeout"), (int)CodigoErrorServicioWeb.Timeout);
                    default: throw new WebServiceException(Traductor.Traducir("serviciosWeb.error.errorConexion"), (int)CodigoErrorServicioWeb.FalloConexion);
                }
            }

            // A successful HTTP response can still be rejected here when UtilidadesServicioWeb
            // finds it did not come from the expected server; it is reported with the same message
            // and code as a 404.
            if (UtilidadesServicioWeb.PaginaRenrotixNoEncontrada(response))
            {
                Log.e($"({GetType().Name}) EjecutarLlamadaWebService", $"Servidor RENROTIX no encontrada");
                throw new WebServiceException(Traductor.Traducir("serviciosWeb.error.paginaNoEncontrada"), (int)CodigoErrorServicioWeb.ServidorIncorrecto);
            }

            RespuestaWS<T> contenido = GetContenidoRespuesta<T>(response);

            // A null envelope is reported as ResultadoVacio instead of being returned as a default
            // value.
            if (contenido == null)
            {
                Log.e($"({GetType().Name}) EjecutarLlamadaWebService", $"Resultado vacío");
                throw new WebServiceException(Traductor.Traducir("serviciosWeb.error.errorConexion"), (int)CodigoErrorServicioWeb.ResultadoVacio);
            }

            // A missing CodigoRespuesta passes as success, so only an explicit non-Ok code raises
            // ServerException, carrying the server's message and code.
            if (contenido.CodigoRespuesta != null)
            {
                if (contenido.CodigoRespuesta != CodigoRespuestaServidorRenrotix.Ok)
                {
                    Log.e($"({GetType().Name}) EjecutarLlamadaWebService", contenido.MensajeRespuesta);
                    throw new ServerException(contenido.MensajeRespuesta, contenido.CodigoRespuesta.Value);
                }
            }

            // Objeto can be null even on success; ServicioWebConstante checks for that.
            return contenido.Objeto;
        }
    }

    /// <summary>
    /// ErrorCode stays 0 when a constructor without an error code is used.
    /// </summary>
    public class WebServiceException : Exception
    {
        public int ErrorCode { get; set; }

        public WebServiceException()
        {
        }

        public WebServiceException(string message)
            : base(message)
        {
        }

        public WebServiceException(string message, int errorCode)
            : base(message)
        {
            ErrorCode = errorCode;
        }

        public WebServiceException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public WebServiceException(string message, int errorCode, Exception innerException)
            : base(message, innerException)
        {
            ErrorCode = errorCode;
        }
    }

    /// <summary>
    /// In this code ErrorCode is set from the server's CodigoRespuesta rather than from
    /// CodigoErrorServicioWeb.
    /// </summary>
    public class ServerException : Exception
    {
        public int ErrorCode { get; set; }

        public ServerException()
        {
        }

        public ServerException(string message)
            : base(message)
        {
        }

        public ServerException(string message, int errorCode)
            : base(message)
        {
            ErrorCode = errorCode;
        }

        public ServerException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public ServerException(string message, int errorCode, Exception innerException)
            : base(message, innerException)
        {
            ErrorCode = errorCode;
        }
    }
}
