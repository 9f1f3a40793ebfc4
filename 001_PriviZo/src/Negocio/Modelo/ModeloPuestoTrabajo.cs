/*
 * Offers two workstation operations: fetching from the web service the workstations available in a
 * space on a chosen date, and pricing a reservation as the workstation's hourly cost times the
 * booked hours. The fetch checks the space id before any network call, and the pricing is a plain
 * calculation with no shared state.
 */
using PriviZo.Nucleo.Modelo;
using PriviZo.ServiciosWeb;
using Renrotix.Nucleo.Utilidades;
using Renrotix.Nucleo.Utilidades.Diccionario;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PriviZo.Negocio.Modelo
{
    public class ModeloPuestoTrabajo
    {
        public ModeloPuestoTrabajo()
        {
        }

        public async Task<List<PuestoTrabajo>> ObtenerPuestosTrabajoDisponibles(long idEspacio, DateTime fechaSeleccionada)
        {
            // Only positive ids reach the web service; zero or negative ids log an error, show a
            // translated toast and return null, so callers must handle a null list.
            if (idEspacio > 0)
            {
                ServicioWebPuestoTrabajo servicioWebPuestoTrabajo = new ServicioWebPuestoTrabajo();
                return await servicioWebPuestoTrabajo.GetListaPuestosTrabajoDisponibles(idEspacio, fechaSeleccionada);
            }
            else
            {
                Log.e($"(ModeloPuestoTrabajo) ObtenerPuestosTrabajoDisponibles", $"Id Espacio no válido");
                UtilidadesDialogos.Toast(Traductor.Traducir("reserva.error.obtenerPuestosTrabajoDisponibles"));
                return null;
            }
        }


        public double? CalcularPrecioReservaPorHoras(PuestoTrabajo puestoTrabajo, TimeSpan horaInicioReserva, TimeSpan horaFinReserva)
        {
            double? costeReserva=null;
            // Example: 09:00 to 11:30 gives 2.5 hours, and with CosteReserva 4 the result is 10;
            // null comes back only when the workstation or its cost is missing.
            double? horasReserva = (horaFinReserva.Subtract(horaInicioReserva)).TotalHours;

            if (puestoTrabajo != null)
            {
                if (puestoTrabajo.CosteReserva.HasValue && horasReserva.HasValue)
                {
                    costeReserva = puestoTrabajo.CosteReserva * horasReserva;
                }  
            }

            return costeReserva;
        }

    }
}
