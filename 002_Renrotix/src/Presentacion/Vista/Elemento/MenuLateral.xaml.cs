/*
 * Side menu page for a MasterDetailPage host. The constructor builds the view model from the host
 * and the optional item list, then loads the XAML. It routes list taps to that view model and sets
 * the menu icon. The page binds to the view model and forwards its appearing event to it.
 */
using System.Collections.Generic;
using Renrotix.Presentacion.ModeloVista.Elemento;
using Renrotix.Nucleo.Modelo;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Renrotix.Presentacion.Vista.Elemento
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuLateral : ContentPage
    {
        private readonly MasterDetailPage MasterDetailPage;
        public readonly MenuLateralModeloVista MenuLateralModeloVista;

        public MenuLateral(MasterDetailPage masterDetailPage, List<ElementoMenuLateral> itemsMenuLateral = null)
        {
            this.MasterDetailPage = masterDetailPage;
            this.MenuLateralModeloVista = new MenuLateralModeloVista(masterDetailPage, itemsMenuLateral);

            InitializeComponent();
            // This must run after InitializeComponent, because ListaMenuLateral exists only once
            // the XAML is loaded, and after the view model exists, since it supplies the tap
            // handler.
            this.InicializarComponentes();
            this.CargarDatos();

            BindingContext = this.MenuLateralModeloVista;
        }

        private void InicializarComponentes()
        {
            // Events
            this.ListaMenuLateral.ItemTapped += MenuLateralModeloVista.MenuLateral_ItemTapped;
        }

        private void CargarDatos()
        {
            this.IconImageSource = "icono_menu.png";
        }

        #region OVERRIDE FUNCTION

        protected override void OnAppearing()
        {
            // Each time the page appears, control passes straight to the view model.
            this.MenuLateralModeloVista.OnAppearing();
        }

        #endregion
    }
}
