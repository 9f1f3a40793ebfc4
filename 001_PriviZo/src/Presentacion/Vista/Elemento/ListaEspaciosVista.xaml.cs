/*
 * Shows a list page for Espacio items, optionally started from a given Espacio, whose selection
 * callback goes to the view model. Each constructor builds the view model, binds it, loads the
 * XAML and then hooks the list. Each time the page appears, the view model is notified.
 */
using System;
using PriviZo.Nucleo.Modelo;
using PriviZo.Presentacion.ModeloVista.Elemento;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriviZo.Presentacion.Vista.Elemento
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListaEspaciosVista : ContentPage
    {
        private readonly ListaEspaciosModeloVista ListaEspaciosModeloVista;
        public ListaEspaciosVista(Action<Espacio, Espacio> funcionSeleccion)
        {
            ToolbarItems.Clear();                        
            ListaEspaciosModeloVista = new ListaEspaciosModeloVista(funcionSeleccion);
            BindingContext = ListaEspaciosModeloVista;
            // The BindingContext is already set here, so the XAML bindings resolve against the
            // view model as soon as they are created.
            InitializeComponent();
            // Init must follow InitializeComponent, because ListaEspacios only exists after the
            // XAML loads.
            Init();
        }

        public ListaEspaciosVista(Espacio espacio, Action<Espacio, Espacio> funcionSeleccion)
        {
            ToolbarItems.Clear();
            ListaEspaciosModeloVista = new ListaEspaciosModeloVista(espacio, funcionSeleccion);
            BindingContext = ListaEspaciosModeloVista;
            InitializeComponent();
            Init();
        }     
        
        private void Init()
        {            
            ListaEspacios.ItemSelected += (sender, e) =>
            {
                // Clearing the highlight lets the same row be tapped again.
                ListaEspacios.SelectedItem = null;
            };       
        }
        protected override void OnAppearing()
        {
           // Forwards every appearance, not only the first, to the view model.
           ListaEspaciosModeloVista.OnAppearing();
        }
    }
}
