/*
 * Master-detail page that builds a side menu of three app-specific entries plus the shared about
 * and logout entries, then hands that list and this page to MenuLateral as the master. The detail
 * starts on ReservaPuestoVista, which is also the target of the first menu entry.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PriviZo.Presentacion.ModeloVista;
using Renrotix.Nucleo.Utilidades.Diccionario;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Renrotix.Presentacion.Vista;
using Renrotix.Presentacion.Vista.Elemento;
using System.Collections.Generic;
using Renrotix.Nucleo.Modelo;

namespace PriviZo.Presentacion.Vista
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaginaBaseVista : MasterDetailPage
    {

        /// <summary>
        /// Public numeric identifiers, each passed as the first argument of the matching
        /// ElementoMenuLateral below.
        /// </summary>
        public const long ID_RESERVAR = 30;
        public const long ID_MIS_RESERVAS = 40;
        public const long ID_CONTACTO = 50;


        #region "CONSTRUCTORES"

        public PaginaBaseVista()
        {
            InitializeComponent();
            InicializarComponentes();
        }

        #endregion

        #region metodos
        private void InicializarComponentes()
        {
            List<ElementoMenuLateral> itemsLateral = new List<ElementoMenuLateral>()
            {
                new ElementoMenuLateral(ID_RESERVAR, "icono_calendario_plus", "menuLateral.reservar", typeof(ReservaPuestoVista)),
                new ElementoMenuLateral(ID_MIS_RESERVAS, "icono_calendario_reloj", "menuLateral.misReservas", typeof(MisReservasBaseVista)),
                //siempre el contacto debe ir por delante de las opciones especiales:
                new ElementoMenuLateral(ID_CONTACTO, "icono_persona_circulo", "menuLateral.contacto", typeof(ContactoVista), true),


                ElementoMenuLateral.AcercaDe,
                ElementoMenuLateral.Logout

            };


            Master = new MenuLateral(this, itemsLateral);   

            // The start view is wrapped in a NavigationPage, so the detail area gets its own
            // navigation stack.
            Detail = new NavigationPage(new ReservaPuestoVista());
        }


        #endregion




    }
}
