/*
 * Drives one page of the space picker. The first-level instance loads the root spaces from
 * ModeloEspacio when it appears, while deeper instances show the children already attached to the
 * chosen Espacio. Opening a space pushes a new page for its children and hands it a selection
 * callback. Choosing a space calls that callback and pops back to the navigation root. Each
 * navigation sits between DisableClick and EnableClick, and a tap is ignored while CanClick is
 * false.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using PriviZo.Negocio.Modelo;
using PriviZo.Nucleo.Modelo;
using PriviZo.Presentacion.Vista.Elemento;
using Renrotix.Nucleo.Utilidades;
using Renrotix.Nucleo.Utilidades.Diccionario;
using Renrotix.Presentacion.ModeloVista;
using Xamarin.Forms;

namespace PriviZo.Presentacion.ModeloVista.Elemento
{
    /// <summary>
    /// Un nivel del árbol de espacios: el primero (edificios) se pide al servidor; los siguientes son
    /// los hijos del espacio elegido.
    /// </summary>
    public class ListaEspaciosModeloVista : BaseModeloVista
    {
        /// <summary>Recibe el edificio (null si se elige un espacio del primer nivel) y el espacio.</summary>
        private readonly Action<Espacio, Espacio> FuncionSeleccion;
        /// <summary>
        /// True only when the parameterless constructor builds the instance; the other constructor
        /// leaves it false, so those pages never load from the server.
        /// </summary>
        private readonly bool EsPrimerNivel;

        private List<Espacio> _listaEspacios;
        public List<Espacio> ListaEspacios
        {
            get => _listaEspacios;
            set => SetValue(ref _listaEspacios, value);
        }

        private bool _cargandoListaEspacios;
        public bool CargandoListaEspacios
        {
            get => _cargandoListaEspacios;
            set => SetValue(ref _cargandoListaEspacios, value);
        }

        private bool _listaEspaciosVacia;
        public bool ListaEspaciosVacia
        {
            get => _listaEspaciosVacia;
            set => SetValue(ref _listaEspaciosVacia, value);
        }

        public string Titulo { get; }

        /// <summary>
        /// A new Command is built on each read of the property.
        /// </summary>
        public ICommand CommandAbrirNivelEspacio => new Command<Espacio>(AbrirNivelEspacio);
        public ICommand CommandSelectedItemListaEspacios => new Command<Espacio>(SeleccionarEspacio);

        public ListaEspaciosModeloVista(Action<Espacio, Espacio> funcionSeleccion)
        {
            FuncionSeleccion = funcionSeleccion;
            EsPrimerNivel = true;
            Titulo = Traductor.Traducir("selectorEspacios.titulo");
        }

        /// <summary>
        /// The list comes straight from EspaciosHijos and may be null; TieneHijos makes both a null
        /// list and an empty list show the empty state.
        /// </summary>
        public ListaEspaciosModeloVista(Espacio espacio, Action<Espacio, Espacio> funcionSeleccion)
        {
            FuncionSeleccion = funcionSeleccion;
            Titulo = espacio.Nombre;
            ListaEspacios = espacio.EspaciosHijos;
            ListaEspaciosVacia = !espacio.TieneHijos;
        }

        public override void OnAppearing()
        {
            base.OnAppearing();
            // Loads only while the list is still null, so a load that threw or returned null is
            // retried the next time the page appears.
            if (EsPrimerNivel && ListaEspacios == null)
            {
                // The task is discarded; CargarListaEspaciosAsync catches and logs its own
                // exceptions.
                _ = CargarListaEspaciosAsync();
            }
        }

        private async Task CargarListaEspaciosAsync()
        {
            CargandoListaEspacios = true;
            // Clears the empty state so it does not show while loading.
            ListaEspaciosVacia = false;
            try
            {
                ListaEspacios = await new ModeloEspacio().ObtenerEspacioConReservasDisponibles();
            }
            catch (Exception ex)
            {
                Log.e($"({nameof(ListaEspaciosModeloVista)}) {nameof(CargarListaEspaciosAsync)}", ex.Message, ex);
            }
            finally
            {
                CargandoListaEspacios = false;
                // Runs after success or failure, so a failed load ends with ListaEspacios null and
                // the empty state shown.
                ListaEspaciosVacia = ListaEspacios == null || ListaEspacios.Count < 1;
            }
        }

        private async void AbrirNivelEspacio(Espacio espacio)
        {
            if (espacio == null || !CanClick())
                return;

            DisableClick();
            // Desde el primer nivel, el espacio abierto es el edificio de todo lo que se elija debajo.
            Action<Espacio, Espacio> funcionSeleccion = EsPrimerNivel
                ? (edificio, seleccionado) => FuncionSeleccion(espacio, seleccionado)
                : FuncionSeleccion;
            // Example: at the first level the user opens building B, and in B's page picks room R.
            // SeleccionarEspacio calls the wrapper with (null, R), and the wrapper calls the
            // original callback with (B, R). Deeper pages receive that wrapper unchanged, so B is
            // kept however deep the user goes.
            await Application.Current.MainPage.Navigation.PushAsync(new ListaEspaciosVista(espacio, funcionSeleccion));
            EnableClick();
        }

        private async void SeleccionarEspacio(Espacio espacio)
        {
            if (espacio == null || !CanClick())
                return;

            DisableClick();
            // Passing null is what lets a first-level choice reach the callback without a
            // building; on deeper pages the wrapper replaces the null.
            FuncionSeleccion(null, espacio);
            // Returns past every picker level to the navigation root.
            await Application.Current.MainPage.Navigation.PopToRootAsync();
            EnableClick();
        }
    }
}
