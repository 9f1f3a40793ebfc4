/*
 * Presents a reservation joined with its workstation as one flat JSON object: the serializer
 * ignores the two underlying objects, and each JSON property reads and writes straight through to
 * one of them. Both objects must therefore be non-null whenever a mapped property is touched,
 * which the parameterless constructor ensures by creating them. Two computed values, the duration
 * and the rate-based cost, come from the dates and the workstation's hourly rate and are kept out
 * of JSON.
 */
using Newtonsoft.Json;
using System;

namespace PriviZo.Nucleo.Modelo.ServicioWeb
{
    /*
     * Este objeto se utiliza cuando se busca las reservas en las que haya un usuario. También se utiliza para añadir (alta) una reserva de un puesto de trabajo. 
     */
    public class ReservaPuestoTrabajo
    {
        [JsonIgnore]
        public PuestoTrabajo PuestoTrabajo { get; set; }
        [JsonIgnore]
        public Reserva Reserva { get; set; }

        //Datos de la reserva
        [JsonProperty(PropertyName = "idReserva")]
        public long? IdReserva
        {
            get => Reserva.Id;
            set => Reserva.Id = value;
        }

        [JsonProperty(PropertyName = "fechaInicio")]
        public DateTime? FechaInicio
        {
            get => Reserva.FechaInicio;
            set => Reserva.FechaInicio = value;
        }

        [JsonProperty(PropertyName = "fechaFin")]
        public DateTime? FechaFin
        {
            get => Reserva.FechaFin;
            set => Reserva.FechaFin = value;
        }

        [JsonProperty(PropertyName = "idPuesto")]
        public long? IdPuestoTrabajo
        {
            get => PuestoTrabajo.Id;
            // The getter reads the workstation id, but the setter writes the same value to both
            // objects, so the reservation's IdPuestoTrabajo stays in step with it.
            set => Reserva.IdPuestoTrabajo = PuestoTrabajo.Id = value;
        }


        // Datos del puesto de trabajo
        [JsonProperty(PropertyName = "nombrePuesto")]
        public string NombrePuestoTrabajo
        {
            get => PuestoTrabajo.Nombre;
            set => PuestoTrabajo.Nombre = value;
        }

        [JsonProperty(PropertyName = "idEspacio")]
        public long? IdEspacio
        {
            get => PuestoTrabajo.IdEspacio;
            set => PuestoTrabajo.IdEspacio = value;
        }

        [JsonProperty(PropertyName = "nombreEspacio")]
        public string NombreEspacio
        {
            get => PuestoTrabajo.NombreEspacio;
            set => PuestoTrabajo.NombreEspacio = value;
        }


        [JsonProperty(PropertyName = "costeReserva")]
        public double? CosteReserva
        {
            get => PuestoTrabajo.CosteReserva;
            set => PuestoTrabajo.CosteReserva = value;
        }

        [JsonProperty(PropertyName = "costeReservaDivisa")]
        public string CosteReservaDivisa
        {
            get => PuestoTrabajo.CosteReservaDivisa;
            set => PuestoTrabajo.CosteReservaDivisa = value;
        }


        /// <summary>
        /// Coste is the reservation's own cost, separate from CosteReserva, the workstation rate
        /// that CosteReservaCalculado multiplies.
        /// </summary>
        [JsonProperty(PropertyName = "coste")]
        public double? Coste
        {
            get => Reserva.Coste;
            set => Reserva.Coste = value;
        }

        [JsonProperty(PropertyName = "costeDivisa")]
        public string CosteDivisa
        {
            get => Reserva.CosteDivisa;
            set => Reserva.CosteDivisa = value;
        }


        [JsonProperty(PropertyName = "cancelable")]
        public bool Cancelable
        {
            get => Reserva.Cancelable;
            set => Reserva.Cancelable = value;
        }


        [JsonIgnore]
        public TimeSpan? TiempoTotal
        {
            get
            {
                if (!FechaInicio.HasValue)
                    return null;
                if (!FechaFin.HasValue)
                    return null;
                // Returns null unless both dates exist and the end is not before the start; equal
                // dates give a zero span.
                if (FechaFin.Value < FechaInicio.Value)
                    return null;
                else
                    return FechaFin.Value.Subtract((DateTime)FechaInicio);
            }
        }


        [JsonIgnore]
        public double? CosteReservaCalculado
        {
            get
            {
                // Example: 10:00 to 12:30 is 2.5 hours, and with CosteReserva 3 the result is 7.5;
                // a missing duration or rate gives null.
                if (!TiempoTotal.HasValue)
                    return null;
                if (!CosteReserva.HasValue)
                    return null;
                return ((TimeSpan)TiempoTotal).TotalHours * (double)CosteReserva;
            }
        }

        public ReservaPuestoTrabajo()
        {
            this.PuestoTrabajo = new PuestoTrabajo();
            this.Reserva = new Reserva();
        }

        public ReservaPuestoTrabajo(PuestoTrabajo puestoTrabajo, DateTime? fechaInicio, DateTime? fechaFin)
        {
            this.PuestoTrabajo = puestoTrabajo;
            // puestoTrabajo must be non-null because its Id is read here, and that Id is copied
            // into the new Reserva.
            this.Reserva = new Reserva(fechaInicio, fechaFin, puestoTrabajo.Id);
        }
    }
}
