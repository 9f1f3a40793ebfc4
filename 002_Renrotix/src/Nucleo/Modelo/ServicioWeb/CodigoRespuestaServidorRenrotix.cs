/*
 * Named integer response codes: zero means success, and negative values mark an internal error or
 * badly filled-in parameters.
 */
namespace Renrotix.Nucleo.Modelo.ServicioWeb
{
	public static class CodigoRespuestaServidorRenrotix
	{
        public const int Ok = 0;
        public const int ErrorInterno = -1;
        public const int ParametrosMalInformados = -2;
	}
}
