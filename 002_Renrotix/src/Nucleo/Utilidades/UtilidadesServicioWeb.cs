using System;
using Xamarin.Essentials;
using System.Net;
using Newtonsoft.Json;
using RestSharp;
using System.Web;

namespace Renrotix.Nucleo.Utilidades
{
    /// <summary>
    /// Clase de utilidades para servicios web.
    /// </summary>
    public static class UtilidadesServicioWeb
    {
        public const string VALOR_WEB_SERVICE_SYSDATE = "SYSDATE";
        public const string PARAMETRO_SERVIDOR_RENROTIX_ERROR_NUMBER = "errornumber";

        /// <summary>
        /// Comprueba si hay conexion.
        /// </summary>
        /// <returns></returns>
        public static bool HayConexion()
        {
            // Only full Internet access counts; local-only, constrained or unknown access returns
            // false.
            return Connectivity.NetworkAccess == NetworkAccess.Internet;
        }

        /// <summary>
        /// Comprueba si el servidor no encuentra la pagina web de RENROTIX a la que se está accediendo.
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static bool PaginaRenrotixNoEncontrada(IRestResponse response)
        {
            // The server is taken to report a missing page by redirecting to a URL whose query
            // holds errornumber=404, so the final response URI is read instead of the status code;
            // the null check on Get avoids calling Equals on an absent parameter.
            return response.ResponseUri != null &&
                !string.IsNullOrWhiteSpace(response.ResponseUri.ToString()) &&
                HttpUtility.ParseQueryString(response.ResponseUri.Query).Get(PARAMETRO_SERVIDOR_RENROTIX_ERROR_NUMBER) != null && 
                HttpUtility.ParseQueryString(response.ResponseUri.Query).Get(PARAMETRO_SERVIDOR_RENROTIX_ERROR_NUMBER).Equals("404");
        }
    }
}
