using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Globalization;

namespace Renrotix.Nucleo.Utilidades
{
    /// <summary>
    /// Clase de utilidades para JSON.
    /// </summary>
    public class UtilidadesJson
    {
        /// <summary>
        /// Conversor de fechas tipo DateTime.
        /// </summary>
        public static IsoDateTimeConverter DateTimeJsonConverter => new IsoDateTimeConverter { DateTimeFormat = UtilidadesFormateoDatos.FormatoFechaHora };

        /// <summary>
        /// Conversor de tipos TimePspan a DateTime.
        /// </summary>
        public static TimespanConverter TimeSpanToDateJsonConverter => new TimespanConverter { DateTimeFormat = UtilidadesFormateoDatos.FormatoFechaHora };
    }

    /// <summary>
    /// Convertidor personalizado de tipo TimeSpan a DateTime y viceversa para poder serializar y desserializar a Json objetos de este tipo.
    /// </summary>
    public class TimespanConverter : JsonConverter<TimeSpan?>
    {
        /// <summary>
        /// Formato de TimeSpan.
        /// </summary>
        public string TimeSpanFormat = "d\\.hh\\:mm\\:ss\\:FFF";

        /// <summary>
        /// Formato DateTime.
        /// </summary>
        public string DateTimeFormat = "";

        /// <summary>
        /// Escritura de Json.
        /// </summary>
        /// <param name="writer">Escritor de propiedades.</param>
        /// <param name="value">Valor TimeSpan.</param>
        /// <param name="serializer">Serializador de Json.</param>
        public override void WriteJson(JsonWriter writer, TimeSpan? value, JsonSerializer serializer)
        {
            string result;

            try
            {
                // A non-blank DateTimeFormat makes the TimeSpan travel as a date-time string; an
                // empty one falls back to TimeSpanFormat.
                if (!string.IsNullOrWhiteSpace(this.DateTimeFormat))
                {
                    // The span is added to midnight of the earliest date so only its time part
                    // carries meaning; e.g. 01:30:00 gives 0001-01-01 01:30:00 before formatting.
                    DateTime _timeSpanBaseDateTime = DateTime.MinValue;
                    _timeSpanBaseDateTime = _timeSpanBaseDateTime.Date;
                    // A null value or a span that overflows the date range throws here and is
                    // turned into a JSON null by the catch below.
                    _timeSpanBaseDateTime = _timeSpanBaseDateTime.Add(value.Value);
                    result = _timeSpanBaseDateTime.ToString(this.DateTimeFormat);
                }
                else
                {
                    result = value.Value.ToString(this.TimeSpanFormat) ?? "";
                }
            }
            catch
            {
                // Any failure in formatting is written as a JSON null instead of propagating out
                // of the serializer.
                result = null;
            }

            writer.WriteValue(result);
        }

        /// <summary>
        /// Método para leer un valor Json.
        /// </summary>
        /// <param name="reader">Lector de propiedades.</param>
        /// <param name="objectType">Tipo del objeto.</param>
        /// <param name="existingValue">Valor existente.</param>
        /// <param name="hasExistingValue">Indicador de si tiene o no valor.</param>
        /// <param name="serializer">Serializador de Json.</param>
        /// <returns></returns>
        public override TimeSpan? ReadJson(JsonReader reader, Type objectType, TimeSpan? existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            try
            {
                // Reading must use the same branch as writing; only the time of day is kept, so a
                // span of 1 day or more written in date-time form comes back without its days.
                if (!string.IsNullOrWhiteSpace(this.DateTimeFormat))
                {
                    // A token that is not a string, or text not matching the format, throws and is
                    // read as null below.
                    return DateTime.ParseExact((string)reader.Value, this.DateTimeFormat, CultureInfo.InvariantCulture).TimeOfDay;
                }
                else
                {
                    return TimeSpan.ParseExact((string)reader.Value, this.TimeSpanFormat, null);
                }
            }
            catch
            {
                // Unparseable input becomes a null TimeSpan rather than failing the whole
                // deserialization.
                return null;
            }
        }
    }
}
