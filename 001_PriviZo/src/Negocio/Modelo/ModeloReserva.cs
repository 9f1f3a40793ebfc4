/*
 * Wraps the reservation web service for the current user's reservations: listing future and past
 * ones, creating one, and cancelling one by id. Each method builds a fresh service instance, so
 * the calls share no state and can run in any order. Creating and cancelling check their input
 * first; on bad input they log an error, show a translated toast and return false without calling
 * the service.
 */
using PriviZo.Nucleo.Modelo;
using PriviZo.Nucleo.Modelo.ServicioWeb;
using PriviZo.ServiciosWeb;
using Renrotix.Nucleo.Utilidades;
using Renrotix.Nucleo.Utilidades.Diccionario;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PriviZo.Negocio.Modelo
{
    public class ModeloReserva
    {
        public ModeloReserva()
        {
        }

        public async Task<List<ReservaPuestoTrabajo>> ObtenerReservasFuturasUsuario()
        {
            ServicioWebReservaPuestoTrabajo servicioWebReservaPuestoTrabajo = new ServicioWebReservaPuestoTrabajo();
            // The future and historic lists differ only in which of the two arguments carries
            // VALOR_WEB_SERVICE_SYSDATE, with the other set to null.
            return await servicioWebReservaPuestoTrabajo.GetListaReservasUsuario(UtilidadesServicioWeb.VALOR_WEB_SERVICE_SYSDATE, null);
        }

        public async Task<List<ReservaPuestoTrabajo>> ObtenerReservasHistoricasUsuario()
        {
            ServicioWebReservaPuestoTrabajo servicioWebReservaPuestoTrabajo = new ServicioWebReservaPuestoTrabajo();
            return await servicioWebReservaPuestoTrabajo.GetListaReservasUsuario(null, UtilidadesServicioWeb.VALOR_WEB_SERVICE_SYSDATE);
        }

        public async Task<bool> AltaReservaPuestoTrabajo(ReservaPuestoTrabajo reserva)
        {
            // A null reservation never reaches the service, so a false result can come either from
            // this check or from the service call.
            if (reserva != null)
            {
                ServicioWebReservaPuestoTrabajo servicioWebReservaPuestoTrabajo = new ServicioWebReservaPuestoTrabajo();
                return await servicioWebReservaPuestoTrabajo.AltaReservaPuestoTrabajo(reserva);
            }
            else
            {
                Log.e($"(ModeloReserva) ObtenerReservasHistoricasUsuario", $"Reserva nula");
                UtilidadesDialogos.Toast(Traductor.Traducir("reserva.error.altaReservaPuestoTrabajo"));
                return false;
            }
        }


        public async Task<bool> CancelarReservaPuestoTrabajo(long idReserva)
        {
            // Zero or negative ids are rejected before any request, so false here can come either
            // from this check or from the service call.
            if (idReserva > 0)
            {
                ServicioWebReservaPuestoTrabajo servicioWebReservaPuestoTrabajo = new ServicioWebReservaPuestoTrabajo();
                return await servicioWebReservaPuestoTrabajo.CancelarReservaPuestoTrabajo(idReserva);
            }
            else
            {
                Log.e($"(ModeloReserva) ObtenerReservasHistoricasUsuario", $"Id Reserva no válido");
                UtilidadesDialogos.Toast(Traductor.Traducir("reserva.errorBajaReservaPuestoTrabajo"));
                return false;
            }
        }


    }
}
