/*
 * Shows an about page bound to a view model it creates once, and passes each appearance of the
 * page to that view model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Renrotix.Presentacion.ModeloVista;

namespace Renrotix.Presentacion.Vista
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AcercaDeVista : ContentPage
    {
        AcercaDeModeloVista AcercaDeModeloVista;

        public AcercaDeVista()
        {
            AcercaDeModeloVista = new AcercaDeModeloVista();
            InitializeComponent();
            // Set after InitializeComponent, so the XAML bindings resolve against this view model.
            BindingContext = AcercaDeModeloVista;
        }

        protected override void OnAppearing()
        {
            AcercaDeModeloVista.OnAppearing();
        }
    }
}
