/*
 * Models a workstation reservation as Newtonsoft.Json maps it, with each property bound to a named
 * JSON field; every property is nullable except Cancelable, which stays false when the field is
 * absent.
 */
using Newtonsoft.Json;
using System;

namespace PriviZo.Nucleo.Modelo
{
    public class Reserva
    {
        [JsonProperty(PropertyName = "idReserva")]
        public long? Id { get; set; }

        [JsonProperty(PropertyName = "fechaInicio")]
        public DateTime? FechaInicio { get; set; }

        [JsonProperty(PropertyName = "fechaFin")]
        public DateTime? FechaFin { get; set; }

        [JsonProperty(PropertyName = "idPuesto")]
        public long? IdPuestoTrabajo { get; set; }

        [JsonProperty(PropertyName = "coste")]
        public double? Coste { get; set; }

        [JsonProperty(PropertyName = "costeDivisa")]
        public string CosteDivisa { get; set; }

        [JsonProperty(PropertyName = "cancelable")]
        public Boolean Cancelable { get; set; }


        public Reserva() { }

        /// <summary>
        /// Sets only the dates and the workstation id; Id, Coste and CosteDivisa stay null and
        /// Cancelable stays false until filled, for example by deserialization.
        /// </summary>
        public Reserva(DateTime? fechaInicio, DateTime? fechaFin, long? idPuestoTrabajo)
        {
            this.FechaInicio = fechaInicio;
            this.FechaFin = fechaFin;
            this.IdPuestoTrabajo = idPuestoTrabajo;
        }
    }
}
