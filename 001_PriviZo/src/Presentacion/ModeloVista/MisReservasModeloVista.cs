/*
 * Drives a "my reservations" screen with two lists, future and history, each grouped by the day
 * the reservation starts. On first appearance both lists load concurrently, pull-to-refresh
 * reloads one of them, and cancelling asks for confirmation, calls the service and then removes
 * the reservation from the future groups locally. Each list has its own state: a grouped
 * collection that is null until loaded, a Cargando flag for the initial load, an IsRefreshing flag
 * for pull-to-refresh, and a Vacia flag recomputed after every load, failure or removal. The async
 * loaders leave their busy flags set when they throw, so the wrapping methods reset them in their
 * catch blocks.
 */
using Renrotix.Negocio.Modelo;
using Renrotix.Nucleo.Utilidades;
using Renrotix.Nucleo.Utilidades.Diccionario;
using Renrotix.Presentacion.ModeloVista;
using PriviZo.Negocio.Modelo;
using PriviZo.Nucleo.Modelo.ServicioWeb;
using PriviZo.Nucleo.Utilidades;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace PriviZo.Presentacion.ModeloVista
{
    /// <summary>
    /// One header group in a grouped list: the reservations of one day plus that day. Nombre
    /// formats Fecha with the current culture, so under English the 3rd of June on a Monday shows
    /// as "Mon 3 June".
    /// </summary>
    public class GrupoReserva : ObservableCollection<ReservaPuestoTrabajo>
    {
        public string Nombre => Fecha.ToString("ddd d MMMM");

        public DateTime Fecha { get; set; }

        public GrupoReserva(DateTime fechaSeccion) : base()
        {
            // The time part is dropped, so grouping and lookups compare whole days only.
            Fecha = fechaSeccion.Date;
        }
    }

    public class MisReservasModeloVista : BaseModeloVista
    {
        #region Propiedades

        //Reservas futuras
        private bool _listaReservasFuturasVacia = true;
        /// <summary>
        /// This starts true, but CargarDatosAsync sets it to false before awaiting so the empty
        /// message stays hidden while loading.
        /// </summary>
        public bool ListaReservasFuturasVacia
        {
            get { return _listaReservasFuturasVacia; }
            set { SetValue(ref _listaReservasFuturasVacia, value); }
        }

        private bool _isRefreshingListaReservasFuturas = false;
        public bool IsRefreshingListaReservasFuturas
        {
            get { return _isRefreshingListaReservasFuturas; }
            set { SetValue(ref _isRefreshingListaReservasFuturas, value); }
        }

        private bool _cargandoListaReservasFuturas = false;
        public bool CargandoListaReservasFuturas
        {
            get { return _cargandoListaReservasFuturas; }
            set { SetValue(ref _cargandoListaReservasFuturas, value); }
        }

        /// <summary>
        /// This stays null until the first load ends, and it is null again if the service returns a
        /// null list.
        /// </summary>
        private ObservableCollection<GrupoReserva> _listaReservasFuturas;
        public ObservableCollection<GrupoReserva> ListaReservasFuturas
        {
            get { return _listaReservasFuturas; }
            set { SetValue(ref _listaReservasFuturas, value); }
        }



        //Reservas histórico
        private bool _listaReservasHistoricasVacia = true;
        public bool ListaReservasHistoricasVacia
        {
            get { return _listaReservasHistoricasVacia; }
            set { SetValue(ref _listaReservasHistoricasVacia, value); }
        }

        private bool _isRefreshingListaReservasHistoricas = false;
        public bool IsRefreshingListaReservasHistoricas
        {
            get { return _isRefreshingListaReservasHistoricas; }
            set { SetValue(ref _isRefreshingListaReservasHistoricas, value); }
        }

        private bool _cargandoListaReservasHistoricas = false;
        public bool CargandoListaReservasHistoricas
        {
            get { return _cargandoListaReservasHistoricas; }
            set { SetValue(ref _cargandoListaReservasHistoricas, value); }
        }

        private ObservableCollection<GrupoReserva> _listaReservasHistoricas;
        public ObservableCollection<GrupoReserva> ListaReservasHistoricas
        {
            get { return _listaReservasHistoricas; }
            set { SetValue(ref _listaReservasHistoricas, value); }
        }

        #endregion Propiedades

        #region Commands

        public ICommand CommandRefreshReservasFuturas => new Command(() => RecargarReservasFuturas());
        public ICommand CommandRefreshReservasHistoricas => new Command(() => RecargarReservasHistoricas());
        /// <summary>
        /// The command parameter is the tapped reservation, which is passed on to the cancel flow.
        /// </summary>
        public ICommand CommandCancelarReserva => new Command<ReservaPuestoTrabajo>(reserva => CancelarReserva(reserva));

        #endregion Commands

        public MisReservasModeloVista()
        {
        }



        public override void OnAppearing()
        {
            CargarDatos();
        }



        #region Carga de datos

        private void CargarDatos()
        {
            // Data loads only while both lists are still null, so coming back to a loaded screen
            // does not fetch again; later updates come from the refresh commands. If both loads
            // produced null, the next appearance retries.
            if (ListaReservasFuturas == null && ListaReservasHistoricas == null)
            {
                CargarDatosAsync(false).ConfigureAwait(false);
            }
        }

        private void RecargarReservasFuturas()
        {
            RecargarReservasFuturasAsync().ConfigureAwait(false);
        }

        private void RecargarReservasHistoricas()
        {
            RecargarReservasHistoricasAsync().ConfigureAwait(false);
        }

        private void CancelarReserva(ReservaPuestoTrabajo reserva)
        {
            CancelarReservaAsync(reserva).ConfigureAwait(false);
        }



        /// <summary>
        /// Both loaders start as the list is built, so they run concurrently, and each one sets its
        /// own Cargando flag before its first await.
        /// </summary>
        private async Task CargarDatosAsync(bool esRecarga)
        {
            var tasks = new List<Task>
            {
                CargarListaReservasFuturas(false),
                CargarListaReservasHistoricas(false),
            };

            try
            {
                // These flags are cleared after the loaders have started; each loader recomputes
                // its own flag when it finishes successfully.
                ListaReservasFuturasVacia = false;
                ListaReservasHistoricasVacia = false;

                await Task.WhenAll(tasks);
            }
            catch (Exception e)
            {
                Log.e("(MisReservasModeloVista) CargarDatosAsync", e.Message, e);

                foreach (var task in tasks.Where(t => t.IsFaulted))
                {
                    Log.e("(MisReservasModeloVista) faulted", e.Message);
                }

                // A faulted loader skips its own flag resets, so both lists are reset here, even
                // if only one failed. Each Vacia flag is then derived from whatever collection
                // that list currently holds.
                IsRefreshingListaReservasFuturas = CargandoListaReservasFuturas = false;
                ListaReservasFuturasVacia = ListaReservasFuturas == null || ListaReservasFuturas.Count < 1;

                IsRefreshingListaReservasHistoricas = CargandoListaReservasHistoricas = false;
                ListaReservasHistoricasVacia = ListaReservasHistoricas == null || ListaReservasHistoricas.Count < 1;
            }
        }

        private async Task RecargarReservasFuturasAsync()
        {
            try
            {
                await CargarListaReservasFuturas(true);
            }
            catch (Exception e)
            {
                Log.e("(MisReservasModeloVista) RecargarReservasFuturas", e.Message, e);
                IsRefreshingListaReservasFuturas = CargandoListaReservasFuturas = false;
                ListaReservasFuturasVacia = ListaReservasFuturas == null || ListaReservasFuturas.Count < 1;
            }
        }

        /// <summary>
        /// esRecarga chooses which indicator shows: the pull-to-refresh spinner when true, the
        /// initial loader when false. The same flag is cleared after the fetch, but only if the
        /// fetch does not throw.
        /// </summary>
        private async Task CargarListaReservasFuturas(bool esRecarga)
        {
            var modeloReserva = new ModeloReserva();

            if (esRecarga)
            {
                IsRefreshingListaReservasFuturas = true;
            }
            else
            {
                CargandoListaReservasFuturas = true;
            }

            var listaReservasFuturas = await modeloReserva.ObtenerReservasFuturasUsuario();
            // The whole collection is replaced rather than edited, so the binding receives a new
            // instance through SetValue.
            ListaReservasFuturas = ObtenerGruposReservasDeLista(listaReservasFuturas);

            if (esRecarga)
            {
                IsRefreshingListaReservasFuturas = false;
            }
            else
            {
                CargandoListaReservasFuturas = false;
            }
            // A null collection and a collection with zero groups both count as empty.
            ListaReservasFuturasVacia = ListaReservasFuturas == null || ListaReservasFuturas.Count < 1;
        }


        /// <summary>
        /// This mirrors RecargarReservasFuturasAsync for the history list.
        /// </summary>
        private async Task RecargarReservasHistoricasAsync()
        {
            try
            {
                await CargarListaReservasHistoricas(true);
            }
            catch (Exception e)
            {
                Log.e("(MisReservasModeloVista) RecargarReservasFuturas", e.Message, e);
                IsRefreshingListaReservasHistoricas = CargandoListaReservasHistoricas = false;
                ListaReservasHistoricasVacia = ListaReservasHistoricas == null || ListaReservasHistoricas.Count < 1;
            }
        }

        private async Task CargarListaReservasHistoricas(bool esRecarga)
        {
            var modeloReserva = new ModeloReserva();

            if (esRecarga)
            {
                IsRefreshingListaReservasHistoricas = true;
            }
            else
            {
                CargandoListaReservasHistoricas = true;
            }

            var listaReservasHistoricas = await modeloReserva.ObtenerReservasHistoricasUsuario();
            ListaReservasHistoricas = ObtenerGruposReservasDeLista(listaReservasHistoricas);

            if (esRecarga)
            {
                IsRefreshingListaReservasHistoricas = false;
            }
            else
            {
                CargandoListaReservasHistoricas = false;
            }
            ListaReservasHistoricasVacia = ListaReservasHistoricas == null || ListaReservasHistoricas.Count < 1;
        }



        /// <summary>
        /// Only the date parts are compared, so any time of day within the same day matches.
        /// </summary>
        private static bool ExisteGrupoConFecha(ObservableCollection<GrupoReserva> listaGruposReservas, DateTime fecha)
        {
            return listaGruposReservas.Any(grupo => grupo.Fecha.Date.Equals(fecha.Date));
        }

        private static GrupoReserva ObtenerGrupoConFecha(ObservableCollection<GrupoReserva> listaGruposReservas, DateTime fecha)
        {
            return listaGruposReservas.FirstOrDefault(grupo => grupo.Fecha.Date.Equals(fecha.Date));
        }

        /// <summary>
        /// Groups keep first-seen order and input order within each group, with no sorting: day A
        /// at 10:00, day B at 09:00, then day A at 15:00 gives [A: two reservations, B: one]. A
        /// null input returns null instead of an empty collection. Every reservation needs a
        /// FechaInicio, because reading .Value on an empty nullable throws
        /// InvalidOperationException.
        /// </summary>
        private static ObservableCollection<GrupoReserva> ObtenerGruposReservasDeLista(List<ReservaPuestoTrabajo> listaReservas)
        {
            var listaGrupos = new ObservableCollection<GrupoReserva>();

            if (listaReservas == null)
            {
                return null;
            }

            foreach (var reserva in listaReservas)
            {
                var grupoReserva = ObtenerGrupoConFecha(listaGrupos, reserva.FechaInicio.Value.Date);

                if (grupoReserva == null)
                {
                    // The collection initializer creates the group with this reservation as its
                    // first item.
                    listaGrupos.Add(new GrupoReserva(reserva.FechaInicio.Value.Date) { reserva });
                }
                else
                {
                    grupoReserva.Add(reserva);
                }
            }

            return listaGrupos;
        }

        /// <summary>
        /// Finds the group for the reservation's start day and removes the reservation using the
        /// collection's equality. When the group becomes empty it is removed too, so no empty
        /// header remains. Nothing happens for a null or empty list, a null reservation, or a day
        /// with no group.
        /// </summary>
        private void EliminarReservaDeListaGrupoReserva(ObservableCollection<GrupoReserva> listaGruposReservas, ReservaPuestoTrabajo reserva)
        {
            if (listaGruposReservas != null && listaGruposReservas.Count > 0 && reserva != null)
            {
                var grupoReserva = ObtenerGrupoConFecha(listaGruposReservas, reserva.FechaInicio.Value.Date);

                if (grupoReserva != null)
                {
                    grupoReserva.Remove(reserva);

                    if (grupoReserva.Count == 0)
                    {
                        listaGruposReservas.Remove(grupoReserva);
                    }
                }
            }
        }



        private async Task<bool> PreguntaCancelarReserva()
        {
            return await UtilidadesDialogos.PreguntaAceptarCancelar(Traductor.Traducir("selectorEspacios.preguntaCancelarReserva"));
        }

        private async Task CancelarReservaAsync(ReservaPuestoTrabajo reservaPuestoTrabajo)
        {
            // Without a reservation id there is nothing to cancel, so the method returns before
            // the click guard or the dialog.
            if (reservaPuestoTrabajo == null || !reservaPuestoTrabajo.IdReserva.HasValue)
            {
                return;
            }

            var idReserva = reservaPuestoTrabajo.IdReserva.Value;

            // CanClick and DisableClick block repeated taps while the dialog and the service call
            // are in progress; EnableClick runs after both a confirmed and a declined answer.
            if (CanClick())
            {
                DisableClick();

                if (await PreguntaCancelarReserva())
                {
                    // The future list's refresh spinner is used as the busy indicator during the
                    // cancel request.
                    IsRefreshingListaReservasFuturas = true;

                    var modeloReserva = new ModeloReserva();

                    // Only a successful cancellation removes the reservation, and it is removed
                    // locally instead of by reloading from the server. The history list is left as
                    // it is.
                    if (await modeloReserva.CancelarReservaPuestoTrabajo(idReserva))
                    {
                        EliminarReservaDeListaGrupoReserva(ListaReservasFuturas, reservaPuestoTrabajo);
                        ListaReservasFuturasVacia = ListaReservasFuturas == null || ListaReservasFuturas.Count < 1;

                        UtilidadesDialogos.Toast(Traductor.Traducir("reserva.reservaCanceladaCorrectamente"));
                    }

                    IsRefreshingListaReservasFuturas = false;
                }

                EnableClick();
            }
        }

        #endregion Carga de datos
    }
}
