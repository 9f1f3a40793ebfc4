using System;
using Renrotix.Nucleo;
using Renrotix.Nucleo.Utilidades;
using Renrotix.Nucleo.Utilidades.Diccionario;
using Renrotix.Presentacion.Vista;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Renrotix
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();

            // Any startup failure is reduced to a translated internal-error toast instead of
            // crashing the constructor, and the login page is opened below.
            try
            {
                // The language is loaded before anything else so the error toast below and the
                // first page already use the user's language.
                GestorIdioma.CargarIdiomaApp();

                // Comprobamos si el usuario ha indicado que recordará que está logado
                // (en este caso hay que asegurarse de que haya un ID de Sesion guardado, por lo que los 2 datos tienen que estar rellenos)
                if (Ajustes.RecordarPwd && !String.IsNullOrWhiteSpace(Ajustes.TokenSesion))
                {
                    // Both the remember flag and a non-blank session token are required; otherwise
                    // the login page is shown.
                    Page paginaPrincipal = UtilidadesVista.InstanciarPagina("PaginaBaseVista");

                    // If the page cannot be instantiated, the login page is opened below.
                    if (paginaPrincipal != null)
                    {
                        MainPage = new NavigationPage(paginaPrincipal);
                    }
                }
                else
                {
                    MainPage = new NavigationPage(new LoginVista());
                }
            }
            catch (Exception)
            {
                // Mostramos un mensaje toast de error interno capturado
                UtilidadesDialogos.Toast(Traductor.Traducir("serviciosWeb.error.errorInterno"));
            }

            // Sin página principal la app no tendría nada que mostrar: se abre el login
            if (MainPage == null)
            {
                MainPage = new NavigationPage(new LoginVista());
            }
        }

        protected override void OnStart()
        {
            // Handle when your app starts


        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps

        }

        protected override void OnResume()
        {
            // Handle when your app resumes


        }
    }
}
