/*
 * Data model for a bookable workstation, filled by Newtonsoft from the server's JSON through the
 * field names in the JsonProperty attributes. Each numeric and time field is nullable, so an
 * absent field stays null.
 */
using System;
using Newtonsoft.Json;

namespace PriviZo.Nucleo.Modelo
{
    /// <summary>
    /// Puesto de trabajo reservable, con su coste por hora y las horas entre las que se reserva.
    /// </summary>
    public class PuestoTrabajo
    {
        [JsonProperty(PropertyName = "idPuesto")]
        public long? Id { get; set; }

        [JsonProperty(PropertyName = "nombrePuesto")]
        public string Nombre { get; set; }

        [JsonProperty(PropertyName = "idEspacio")]
        public long? IdEspacio { get; set; }

        [JsonProperty(PropertyName = "nombreEspacio")]
        public string NombreEspacio { get; set; }

        [JsonProperty(PropertyName = "costeReserva")]
        public double? CosteReserva { get; set; }

        [JsonProperty(PropertyName = "costeReservaDivisa")]
        public string CosteReservaDivisa { get; set; }

        /// <summary>
        /// Json.NET parses a TimeSpan from text such as "08:30:00"; if the field is missing or
        /// null, this stays null.
        /// </summary>
        [JsonProperty(PropertyName = "horaMinimaReserva")]
        public TimeSpan? HoraMinimaReserva { get; set; }

        [JsonProperty(PropertyName = "horaMaximaReserva")]
        public TimeSpan? HoraMaximaReserva { get; set; }
    }
}
