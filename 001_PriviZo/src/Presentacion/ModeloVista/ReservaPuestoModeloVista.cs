/*
 * Backs a desk-booking screen: the user picks a building and space, a date and a desk, then
 * confirms a booking. On first appearance it loads the user's base space, and any space selection
 * starts parallel loads of the booking window, the floor-plan image and the free desks for the
 * selected date. Changing the date reloads only the desk list. Loads that start from buttons go
 * through the CanClick/DisableClick/EnableClick gate so overlapping taps are dropped. Enablement
 * flags and picker texts are reset before each load and set again in finally blocks, so the view
 * always leaves its loading state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Renrotix.Nucleo.Utilidades;
using Xamarin.Forms;
using Renrotix.Presentacion.ModeloVista;
using PriviZo.Negocio.Modelo;
using PriviZo.Nucleo.Modelo;
using PriviZo.Presentacion.Vista.Elemento;
using PriviZo.Nucleo;
using PriviZo.Nucleo.Modelo.ServicioWeb;
using Renrotix.Nucleo.Utilidades.Diccionario;
using Renrotix.Negocio.Modelo;

namespace PriviZo.Presentacion.ModeloVista
{
    public class ReservaPuestoModeloVista : BaseModeloVista
    {
        /// <summary>
        /// Resolved once per type from the application resources, keyed by this field's own name;
        /// used as the reload button's enabled colour.
        /// </summary>
        private static readonly Color AzulFuerteRenrotix = (Color)Xamarin.Forms.Application.Current.Resources[nameof(AzulFuerteRenrotix)];
        private Espacio _edificioSeleccionado;
        private Espacio _espacioSeleccionado;
        private DateTime? _fechaSeleccionada;
        private PuestoTrabajo _puestoSeleccionado;

        public bool HabilitarBotonReservar
        {
            set => SetValue(ref _habilitarBotonReservar, value);
            get => _habilitarBotonReservar;
        }
        private bool _habilitarBotonReservar;

        public List<PuestoTrabajo> ListaPuestosTrabajo
        {
            get => _listaPuestosTrabajo;
            set => SetValue(ref _listaPuestosTrabajo, value);
        }
        private List<PuestoTrabajo> _listaPuestosTrabajo;


        public string TextoPorDefectoPicker
        {
            get => _textoPorDefectoPicker;
            set => SetValue(ref _textoPorDefectoPicker, value);
        }
        private string _textoPorDefectoPicker;

        public bool CargandoImagenEspacio
        {
            get => _cargandoImagenEspacio;
            set => SetValue(ref _cargandoImagenEspacio, value);
        }
        private bool _cargandoImagenEspacio;

        public bool ImagenNoDisponible
        {
            get => _imagenNoDisponible;
            set => SetValue(ref _imagenNoDisponible, value);
        }
        private bool _imagenNoDisponible;

        public ImageSource ImagenEspacio
        {
            get => _imagenEspacio;
            set => SetValue(ref _imagenEspacio, value);
        }
        private ImageSource _imagenEspacio;

        public bool HabilitarPickerFecha
        {
            set => SetValue(ref _habilitarPickerFecha, value);
            get => _habilitarPickerFecha;
        }
        private bool _habilitarPickerFecha;

        public bool HabilitarPickerPuesto
        {
            set => SetValue(ref _habilitarPickerPuesto, value);
            get => _habilitarPickerPuesto;
        }
        private bool _habilitarPickerPuesto;

        public Color ColorBotonRecarga
        {
            set => SetValue(ref _colorBotonRecarga, value);
            get => _colorBotonRecarga;
        }
        private Color _colorBotonRecarga;

        /// <summary>
        /// Setting this also repaints the reload button: true gives AzulFuerteRenrotix, false gives
        /// WhiteSmoke, so callers never set ColorBotonRecarga directly.
        /// </summary>
        public bool HabilitarBotonRecargar
        {
            set 
            { 
                SetValue(ref _habilitarBotonRecargar, value); 
                ColorBotonRecarga = value ? AzulFuerteRenrotix : Color.WhiteSmoke;
            }
            get => _habilitarBotonRecargar;
        }
        private bool _habilitarBotonRecargar;

        public bool BotonReservarCargando
        {
            set => SetValue(ref _botonReservarCargando, value);
            get => _botonReservarCargando;
        }
        private bool _botonReservarCargando;

        #region Getters y Setters

        /// <summary>
        /// Raises a change for TextoSelectorEspacio as well, because that label is derived from
        /// both this value and EspacioSeleccionado.
        /// </summary>
        public Espacio EdificioSeleccionado
        {
            get => _edificioSeleccionado;
            set
            {
                SetValue(ref _edificioSeleccionado, value);
                OnPropertyChanged(nameof(TextoSelectorEspacio));
            }
        }

        public Espacio EspacioSeleccionado
        {
            get => _espacioSeleccionado;
            set
            {
                SetValue(ref _espacioSeleccionado, value);
                OnPropertyChanged(nameof(TextoSelectorEspacio));
            }
        }

        /// <summary>
        /// Example: building "Torre A" with space "Planta 3" gives "Torre A - Planta 3". With no
        /// building, or a blank building name, it gives "Planta 3". With no space, it gives the
        /// translated prompt, whatever the building is.
        /// </summary>
        public string TextoSelectorEspacio
        {
            get
            {
                var texto = "";
                if (EspacioSeleccionado == null)
                {
                    return Traductor.Traducir("vistaReservar.seleccionarEspacio");
                }
                if(EdificioSeleccionado != null && !string.IsNullOrWhiteSpace(EdificioSeleccionado.Nombre))
                {
                    texto = EdificioSeleccionado.Nombre + " - ";
                }
                texto += EspacioSeleccionado.Nombre;
                return texto;
            }
        }

        /// <summary>
        /// Plain auto-properties raise no change notification, so code that updates the maximum
        /// must call OnPropertyChanged itself.
        /// </summary>
        public DateTime FechaMinimaSelector { get; set; }
        public DateTime? FechaMaximaSelector { get; set; }

        /// <summary>
        /// Each date change reloads the desk list for the current space. The constructor's first
        /// assignment finds no space selected yet, so nothing is fetched.
        /// </summary>
        public DateTime? FechaSeleccionada
        {
            get => _fechaSeleccionada;
            set
            {
                SetValue(ref _fechaSeleccionada, value);
                RecargarDatosEspacioSeleccionado();
            }
        }

        /// <summary>
        /// The booking button follows the selection: null turns it off and any desk turns it on.
        /// </summary>
        public PuestoTrabajo PuestoSeleccionado
        {
            get => _puestoSeleccionado;
            set
            {
                SetValue(ref _puestoSeleccionado, value);
                HabilitarBotonReservar = value != null;
            }
        }
        #endregion

        #region Comandos
        /// <summary>
        /// Each read of these properties builds a new Command instance.
        /// </summary>
        public ICommand CommandSeleccionarEdificio => new Command(AbrirSelectorEdificio);

        public ICommand CommandRecargarPuestos => new Command(RecargarDatosEspacioSeleccionado);

        /// <summary>
        /// The desk to book comes in as the command parameter. The can-execute check looks at
        /// PuestoSeleccionado instead.
        /// </summary>
        public ICommand CommandReservar => new Command<PuestoTrabajo>(ReservarPuesto, (puestoTrabajo) => PuestoSeleccionado != null);

        #endregion

        /// <summary>
        /// The minimum date is set before the date so the picker never offers past days. App-wide
        /// data then loads without being awaited.
        /// </summary>
        public ReservaPuestoModeloVista()
        {
            FechaMinimaSelector = DateTime.Today;
            FechaSeleccionada = DateTime.Today;
            CargarDatosApp();
        }

        /// <summary>
        /// Loads the user's base space only while none is selected, so coming back to the page
        /// keeps the user's current choice.
        /// </summary>
        public override void OnAppearing()
        {
            if (EspacioSeleccionado == null)
            {
                PreCargarDatosEspacioUsuario();
            }
        }

        #region AbrirSelectorEdificio
        private void AbrirSelectorEdificio()
        {
            _ = AbrirSelectorEdificioAsync();
        }

        /// <summary>
        /// The page-on-top check stops a second list page from being pushed on a repeated tap. The
        /// list page gets SeleccionarEdificio as its callback, which is how a selection made there
        /// returns here.
        /// </summary>
        private async Task AbrirSelectorEdificioAsync()
        {
            if (!CanClick())
                return;

            DisableClick();
            try
            {
                if (!UtilidadesVista.PaginaEstaEnTop(typeof(ListaEspaciosVista)))
                    await Application.Current.MainPage.Navigation.PushAsync(new ListaEspaciosVista(SeleccionarEdificio));
            }
            catch (Exception ex)
            {
                Log.e($"({nameof(ReservaPuestoModeloVista)}) {nameof(AbrirSelectorEdificioAsync)}", "Error al abrir la lista de espacios", ex);
                UtilidadesDialogos.Toast(Traductor.Traducir("selectorEspacios.error.abrirListaEspacios"));
            }
            EnableClick();
        }
        #endregion

        #region RecargarDatosEspacioSeleccionado
        private void RecargarDatosEspacioSeleccionado()
        {
            _ = RecargarDatosEspacioSeleccionadoAsync();
        }

        /// <summary>
        /// Reloads only the desk list, not the image or the booking window. Nothing happens until
        /// both a space and a date are set.
        /// </summary>
        private async Task RecargarDatosEspacioSeleccionadoAsync()
        {
            if (!CanClick())
                return;

            DisableClick();
            if (EspacioSeleccionado != null)
            {
                if (FechaSeleccionada != null)
                {
                    await CargarListaPuestosDisponiblesEspacioAsync(EspacioSeleccionado.Id ?? -1, FechaSeleccionada.Value);
                }
            }
            EnableClick();
        }
        #endregion

        #region ReservarPuesto
        private void ReservarPuesto(PuestoTrabajo puestoTrabajo)
        {
            _ = ReservarPuestoAsync(puestoTrabajo);
        }

        private async Task ReservarPuestoAsync(PuestoTrabajo puestoTrabajo)
        {
            if (!CanClick())
                return;

            DisableClick();
            if (puestoTrabajo != null)
            {
                await AltaReservaPuestoTrabajoAsync(puestoTrabajo);
            }
            EnableClick();
        }
        #endregion

        #region CargarDatosEspacio
        private void CargarDatosEspacio()
        {
            _ = CargarDatosEspacioAsync();
        }

        /// <summary>
        /// Starts three loads at once and awaits them together. Task.WhenAll rethrows only one
        /// exception, so the catch walks the tasks and logs every faulted one. It logs the caught
        /// exception directly only when the task list was never built.
        /// </summary>
        private async Task CargarDatosEspacioAsync()
        {
            var tasks = new List<Task>();
            try
            {
                if (EspacioSeleccionado != null)
                {
                    if (FechaSeleccionada != null)
                    {
                        tasks = new List<Task>()
                        {
                            CargarDiasMaximosReservaAsync(),
                            CargarImagenPlanoEspacioAsync(EspacioSeleccionado.IdImagen ?? -1),
                            CargarListaPuestosDisponiblesEspacioAsync(EspacioSeleccionado.Id ?? -1, FechaSeleccionada.Value)
                        };

                        await Task.WhenAll(tasks);
                    }
                }
            }
            catch (Exception ex)
            {
                if(tasks.Count > 0)
                {
                    foreach (var t in tasks.Where(t => t.IsFaulted))
                        Log.e($"({nameof(ReservaPuestoModeloVista)}) {nameof(CargarDatosEspacioAsync)}", t.Exception.Message, t.Exception);

                    return;
                }

                Log.e($"({nameof(ReservaPuestoModeloVista)}) {nameof(RecargarDatosEspacioSeleccionadoAsync)}", ex.Message, ex);
            }
        }
        #endregion

        #region CargarImagenPlanoEspacioAsync
        /// <summary>
        /// Clears the previous image first so a stale plan never shows for a new space. The finally
        /// block decides the final state: a loaded image with content is shown, while a null or -1
        /// id, an error or empty content all set ImagenNoDisponible.
        /// </summary>
        private async Task CargarImagenPlanoEspacioAsync(long? idImagenEspacio)
        {
            var modeloDocumento = new ModeloDocumento();
            Renrotix.Nucleo.Modelo.Documento<ImageSource> imagenEspacio = null;
            CargandoImagenEspacio = true;
            ImagenEspacio = null;
            ImagenNoDisponible = false;

            try
            {
                if (idImagenEspacio != null && idImagenEspacio != -1)
                    imagenEspacio = await modeloDocumento.ObtenerImagenSegundoPlano(idImagenEspacio.Value);
            }
            catch (Exception ex)
            {
                Log.e($"({nameof(ReservaPuestoModeloVista)}) {nameof(CargarImagenPlanoEspacioAsync)}", ex.Message, ex);
            }
            finally
            {
                CargandoImagenEspacio = false;
                if (imagenEspacio != null && imagenEspacio.Contenido != null)
                {
                    ImagenNoDisponible = false;
                    ImagenEspacio = imagenEspacio.Contenido;
                }
                else
                    ImagenNoDisponible = true;
            }
        }
        #endregion

        #region CargarListaPuestosDisponiblesEspacioAsync
        /// <summary>
        /// The picker stays disabled unless the fetch returns at least one desk. An empty list, a
        /// failed fetch or an invalid id all show the "no desks available" text. Reload is enabled
        /// again only when there was a real space id to reload.
        /// </summary>
        private async Task CargarListaPuestosDisponiblesEspacioAsync(long? idEspacio, DateTime fechaSeleccionada)
        {
            var modeloPuestoTrabajo = new ModeloPuestoTrabajo();
            HabilitarBotonRecargar = false;
            HabilitarPickerPuesto = false;
            TextoPorDefectoPicker = "";
            // Clearing the selection also turns off the booking button through the
            // PuestoSeleccionado setter, and the previous list is dropped. A desk from the previous
            // list therefore cannot be booked against the new date, even if this load fails.
            PuestoSeleccionado = null;
            ListaPuestosTrabajo = null;

            try
            {
                if (idEspacio != null && idEspacio != -1)
                {
                    ListaPuestosTrabajo = await modeloPuestoTrabajo.ObtenerPuestosTrabajoDisponibles(idEspacio.Value, fechaSeleccionada);
                }
            }
            catch (Exception ex)
            {
                Log.e($"({nameof(ReservaPuestoModeloVista)}) {nameof(CargarListaPuestosDisponiblesEspacioAsync)}", ex.Message, ex);
            }
            finally
            {
                if (idEspacio != null && idEspacio != -1)
                    HabilitarBotonRecargar = true;

                if (ListaPuestosTrabajo != null && ListaPuestosTrabajo.Count > 0)
                {
                    HabilitarPickerPuesto = true;
                    TextoPorDefectoPicker = Traductor.Traducir("vistaReservar.seleccionarPuesto");
                }
                else
                    TextoPorDefectoPicker = Traductor.Traducir("vistaReservar.noHayPuestosDisponibles");
            }
        }
        #endregion

        #region PreguntaReservarPuesto
        /// <summary>
        /// Returns the user's accept/cancel answer; true means go ahead with the booking.
        /// </summary>
        private async Task<bool> PreguntaReservarPuesto(string tituloPregunta, string descripcionReserva)
        {
            return await UtilidadesDialogos.PreguntaAceptarCancelar(tituloPregunta, descripcionReserva);
        }
        #endregion

        #region AltaReservaPuestoTrabajoAsync
        /// <summary>
        /// Builds the reservation window from the desk's allowed hours on the selected day. For
        /// example, with HoraMinimaReserva 08:30 and HoraMaximaReserva 14:00, the window runs from
        /// 08:30 to 14:00 on that date. A missing hour gives a null bound.
        /// </summary>
        private async Task AltaReservaPuestoTrabajoAsync(PuestoTrabajo puestoTrabajo)
        {
            if (puestoTrabajo == null || FechaSeleccionada == null)
                return;

            var fecha = FechaSeleccionada.Value.Date;

            DateTime? horaInicioReserva = puestoTrabajo.HoraMinimaReserva.HasValue ? fecha.Add(puestoTrabajo.HoraMinimaReserva.Value) : null;
            DateTime? horaFinReserva = puestoTrabajo.HoraMaximaReserva.HasValue ? fecha.Add(puestoTrabajo.HoraMaximaReserva.Value) : null;

            // The title uses the current culture's full weekday, day number and month name. A
            // price line is added under it only when the desk has a cost.
            var tituloPregunta = fecha.ToString("dddd d MMMM");
            // "0.##" drops trailing zeros and rounds to two decimals: 12.50 shows as "12.5", 3 as
            // "3" and 2.456 as "2.46", followed by a space and the currency.
            var precioReserva = puestoTrabajo.CosteReserva != null ? Traductor.Traducir("reserva.coste") + puestoTrabajo.CosteReserva.Value.ToString("0.##") + " " + puestoTrabajo.CosteReservaDivisa : null;
            tituloPregunta = tituloPregunta + (precioReserva != null ? Environment.NewLine + precioReserva : "");
            var descripcionPregunta = Traductor.Traducir("reserva.preguntaAltaReserva", puestoTrabajo.Nombre);

            // If the user cancels, nothing changes: no flag is touched and no request is sent.
            if (await PreguntaReservarPuesto(tituloPregunta, descripcionPregunta))
            {
                var modeloReserva = new ModeloReserva();
                // Reload and desk picker are locked while the request runs so the list cannot
                // change under the pending booking.
                HabilitarBotonRecargar = false;
                HabilitarPickerPuesto = false;
                BotonReservarCargando = true;
                try
                {
                    ReservaPuestoTrabajo reservaPuestoTrabajo = new ReservaPuestoTrabajo(puestoTrabajo, horaInicioReserva, horaFinReserva);
                    
                    if (await modeloReserva.AltaReservaPuestoTrabajo(reservaPuestoTrabajo))
                    {
                        UtilidadesDialogos.Alerta(Traductor.Traducir("reserva.reservaRealizadaCorrectamente"));
                        // Reloading after a successful booking removes the booked desk from the
                        // list and clears the selection through
                        // CargarListaPuestosDisponiblesEspacioAsync.
                        await CargarListaPuestosDisponiblesEspacioAsync(EspacioSeleccionado.Id ?? -1, FechaSeleccionada.Value);
                    }
                    else
                    {
                        // A refused booking only refreshes the booking-day limit. It is not
                        // awaited, and the desk list and selection are kept.
                        CargarDiasMaximosReserva();
                    }
                    
                }
                catch (Exception ex)
                {
                    Log.e($"({nameof(ReservaPuestoModeloVista)}) {nameof(AltaReservaPuestoTrabajoAsync)}", ex.Message, ex);
                }
                finally
                {
                    // These run for every outcome, including an exception, so the spinner never
                    // stays on.
                    BotonReservarCargando = false;
                    HabilitarPickerPuesto = true;
                    HabilitarBotonRecargar = true;
                }
            }
        }
        #endregion
        #region PreCargarDatosEspacioUsuario
        private void PreCargarDatosEspacioUsuario()
        {
            _ = PreCargarDatosEspacioUsuarioAsync();
        }

        /// <summary>
        /// Sets the image to its loading state up front, since a found space goes on to
        /// CargarImagenPlanoEspacioAsync. When no base space is found, or the lookup throws and the
        /// tuple stays (null, null), the loading state ends here and the image shows as
        /// unavailable.
        /// </summary>
        private async Task PreCargarDatosEspacioUsuarioAsync()
        {
            var modeloEspacio = new ModeloEspacio();
            CargandoImagenEspacio = true;
            ImagenEspacio = null;
            ImagenNoDisponible = false;
            HabilitarBotonRecargar = false;
            HabilitarPickerPuesto = false;
            TextoPorDefectoPicker = "";
            (Espacio edificio, Espacio espacioSeleccionado) espacioBaseUsuario = (null, null);

            try
            {
                espacioBaseUsuario = await modeloEspacio.ObtenerEspacioBaseUsuario();
            }
            catch (Exception ex)
            {
                Log.e($"({nameof(ReservaPuestoModeloVista)}) {nameof(PreCargarDatosEspacioUsuarioAsync)}", ex.Message, ex);
            }
            finally
            {
                if (espacioBaseUsuario.espacioSeleccionado == null)
                {
                    CargandoImagenEspacio = false;
                    ImagenNoDisponible = true;
                }
            }

            // Runs even with nulls. SeleccionarEdificio then clears the selection, and the data
            // load skips everything because there is no space.
            SeleccionarEdificio(espacioBaseUsuario.edificio, espacioBaseUsuario.espacioSeleccionado);
        }
        #endregion

        /// <summary>
        /// Public because ListaEspaciosVista calls it back with the user's choice, and the
        /// base-space preload calls it too. Setting the building before the space makes the label's
        /// last notification reflect both.
        /// </summary>
        public void SeleccionarEdificio(Espacio edificio, Espacio espacioSeleccionado)
        {
            EdificioSeleccionado = edificio;
            EspacioSeleccionado = espacioSeleccionado;
            // The data loads for the selected date, which the constructor sets to today.
            _ = CargarDatosEspacioAsync();
        }

        #region CargarDatosApp
        private void CargarDatosApp()
        {
            _ = CargarDatosAppAsync();
        }

        /// <summary>
        /// The four loads run at once. Contact data is fetched only when AjustesPerso has no stored
        /// value, so later screens reuse what is cached. As in CargarDatosEspacioAsync, each
        /// faulted task is logged on its own.
        /// </summary>
        private async Task CargarDatosAppAsync()
        {
            var tasks = new List<Task>()
            {
                CargarDiasMaximosReservaAsync(),
                CargarTextContactoAsync(),
                CargarCorreoContactoAsync(),
                CargarNumeroContactoAsync()
            };
            try
            {
                await Task.WhenAll(tasks);
            }
            catch(Exception)
            {
                foreach (var t in tasks.Where(t => t.IsFaulted))
                    Log.e($"({nameof(SolmeVan)}) {nameof(CargarDatosAppAsync)}", t.Exception.Message, t.Exception);

                return;
            }
        }

        /// <summary>
        /// Uses the translated form of the constant. The mail and phone loaders below use the raw
        /// constant value.
        /// </summary>
        private async Task CargarTextContactoAsync()
        {
            if (string.IsNullOrEmpty(AjustesPerso.TextoContacto))
            {
                var modeloConstante = new ModeloConstante();
                AjustesPerso.TextoContacto = await modeloConstante.ObtenerTraduccionConstanteSegundoPlano(ConstantesModeloConstante.NOMBRE_CONSTANTE_TEXTO_CONTACTO);
            }
        }

        private async Task CargarCorreoContactoAsync()
        {
            if (string.IsNullOrEmpty(AjustesPerso.CorreoContacto))
            {
                var modeloConstante = new ModeloConstante();
                AjustesPerso.CorreoContacto = await modeloConstante.ObtenerValorConstanteSegundoPlano(ConstantesModeloConstante.NOMBRE_CONSTANTE_CORREO_CONTACTO);
            }
        }

        private async Task CargarNumeroContactoAsync()
        {
            if (string.IsNullOrEmpty(AjustesPerso.NumeroContacto))
            {
                var modeloConstante = new ModeloConstante();
                AjustesPerso.NumeroContacto = await modeloConstante.ObtenerValorConstanteSegundoPlano(ConstantesModeloConstante.NOMBRE_CONSTANTE_NUMERO_CONTACTO);
            }
        }

        private void CargarDiasMaximosReserva()
        {
            _ = CargarDiasMaximosReservaAsync();
        }

        /// <summary>
        /// The date picker is disabled while the limit loads and enabled again in finally even on
        /// failure. Example: a constant of "14" stores 14 and sets the maximum to today plus 14
        /// days. A non-numeric value fails TryParse and leaves both the stored days and
        /// FechaMaximaSelector unchanged.
        /// </summary>
        private async Task CargarDiasMaximosReservaAsync()
        {
            var modeloConstante = new ModeloConstante();
            HabilitarPickerFecha = false;
            try
            {
                if (int.TryParse(await modeloConstante.ObtenerValorConstanteSegundoPlano(ConstantesModeloConstante.NOMBRE_CONSTANTE_DIAS_ANTELACION_RESERVAS), out int diasAntelacionReserva))
                {
                    AjustesPerso.DiasAntelacionReserva = diasAntelacionReserva;
                    FechaMaximaSelector = DateTime.Today.AddDays(AjustesPerso.DiasAntelacionReserva.Value);
                    OnPropertyChanged(nameof(FechaMaximaSelector));
                }
            }
            catch (Exception ex)
            {
                Log.e($"({nameof(ReservaPuestoModeloVista)}) {nameof(CargarDiasMaximosReservaAsync)}", ex.Message, ex);
            }
            finally
            {
                HabilitarPickerFecha = true;
            }
        }
        #endregion
    }
}
