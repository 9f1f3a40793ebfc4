/*
 * Tabbed page that creates a single MisReservasModeloVista and shares it as the binding context of
 * the page and of both child views, VistaReservasFuturas and VistaHistoricoReservas, and passes
 * each appearance on to that model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PriviZo.Presentacion.ModeloVista;
using Renrotix.Nucleo.Utilidades.Diccionario;
using Renrotix.Presentacion.Vista;

namespace PriviZo.Presentacion.Vista
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MisReservasBaseVista : TabbedPage
    {

        #region atributos

        private readonly MisReservasModeloVista misReservasModeloVista;

        #endregion

        #region constructores

        public MisReservasBaseVista()
        {
            misReservasModeloVista = new MisReservasModeloVista();

            // InitializeComponent must run first, because it creates the XAML-named child views
            // that InicializarComponentes then binds; otherwise they would still be null.
            InitializeComponent();
            InicializarComponentes();

            BindingContext = misReservasModeloVista;
        }

        #endregion

        #region metodos

        private void InicializarComponentes()
        {
            VistaReservasFuturas.BindingContext = misReservasModeloVista;
            VistaHistoricoReservas.BindingContext = misReservasModeloVista;
        }

        protected override void OnAppearing()
        {
            misReservasModeloVista.OnAppearing();
        }

        #endregion
    }
}
