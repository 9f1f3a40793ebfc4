/*
 * Login page that builds its own view model, binds to it, toggles the password field's visibility
 * with an eye icon, and passes each appearance on to the view model.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Renrotix.Presentacion.ModeloVista;

namespace Renrotix.Presentacion.Vista
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginVista : ContentPage
    {
        #region PROPIEDADES
        private readonly LoginModeloVista LoginModeloVista;
        #endregion

        #region CONSTRUCTOR
        public LoginVista()
        {
            LoginModeloVista = new LoginModeloVista();

            InitializeComponent();

            BindingContext = LoginModeloVista;
        }
        #endregion

        #region METODO
        private void MostrarPwd(object sender, EventArgs e)
        {
            CampoPwd.IsPassword = !CampoPwd.IsPassword;
            // The icon follows the new state, so hidden text shows the crossed-out eye.
            IconoMostrarPwd.Source = CampoPwd.IsPassword ? "icono_ojo_tachado" : "icono_ojo";
        }
        #endregion

        #region METODOS LIFE CICLE
        protected override void OnAppearing()
        {
            // Runs every time the page comes into view, not just on first display.
            LoginModeloVista.OnAppearing();
        }
        #endregion
    }
}
