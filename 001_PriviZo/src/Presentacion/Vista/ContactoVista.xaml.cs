/*
 * A page that creates its own view model, makes it the binding context for the XAML bindings, and
 * passes each appearance of the page on to it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriviZo.Presentacion.Vista
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactoVista : ContentPage
    {
        PriviZo.Presentacion.ModeloVista.ContactoModeloVista ContactoModeloVista;
        public ContactoVista()
        {
            ContactoModeloVista = new Presentacion.ModeloVista.ContactoModeloVista();
            InitializeComponent();
            // The bindings built by InitializeComponent resolve against this view model once it is
            // set here.
            BindingContext = ContactoModeloVista;
        }

        protected override void OnAppearing()
        {
            // Runs each time the page is shown, not only once.
            ContactoModeloVista.OnAppearing();
        }
    }
}
