using System;
using System.Globalization;

namespace Renrotix.Nucleo.Utilidades
{
    /// <summary>
    /// Formatos de fechas y números que se intercambian con el servidor.
    /// </summary>
    public static class UtilidadesFormateoDatos
    {
        public const string FormatoFecha = "dd/MM/yyyy";

        public const string FormatoFechaHora = "dd/MM/yyyy HH:mm:ss";

        public static string ConvertirFechaAString(DateTime fecha)
        {
            return fecha.ToString(FormatoFecha, CultureInfo.InvariantCulture);
        }

        /// <summary>El número del texto, o null si el texto no es un número.</summary>
        public static long? ConvertirStringLong(string texto)
        {
            return long.TryParse(texto, NumberStyles.Integer, CultureInfo.InvariantCulture, out long numero) ? numero : null;
        }
    }
}
