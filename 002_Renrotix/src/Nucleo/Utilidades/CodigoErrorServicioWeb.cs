/*
 * Negative web service error codes grouped by tens: connectivity, connection and server, server
 * error, response content, then JSON and internal errors.
 */
namespace Renrotix.Nucleo.Utilidades
{
    public enum CodigoErrorServicioWeb
    {
        NoInternet = -10,
        FalloConexion = -21,
        ServidorIncorrecto = -22,
        Timeout = -23,
        ErrorServidor = -30,
        ResultadoVacio = -41,
        RespuestaIncorrecta = -42,
        ErrorJson = -51,
        ErrorInterno = -52
    }
}
