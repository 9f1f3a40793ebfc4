/*
 * Handles taps on the side menu of a MasterDetailPage. An item with a Pagina is instantiated and,
 * depending on NavegarPagina, either pushed onto the detail's stack or made the new detail root.
 * Otherwise the item's Id picks About, which is pushed, or Logout, which closes the session and
 * replaces the whole MainPage with a login page. Errors are logged, and clicks are enabled again
 * in finally.
 */
using System;
using System.Collections.Generic;
using Renrotix.Negocio.Modelo;
using Renrotix.Nucleo.Modelo;
using Renrotix.Nucleo.Utilidades;
using Renrotix.Presentacion.Vista;
using Xamarin.Forms;

namespace Renrotix.Presentacion.ModeloVista.Elemento
{
    public class MenuLateralModeloVista : BaseModeloVista
    {
        private readonly MasterDetailPage MasterDetailPage;

        public List<ElementoMenuLateral> ElementosMenuLateral { get; }

        public MenuLateralModeloVista(MasterDetailPage masterDetailPage, List<ElementoMenuLateral> itemsMenuLateral = null)
        {
            MasterDetailPage = masterDetailPage;
            // With no list given, the menu shows Contacto, AcercaDe and Logout in that order.
            ElementosMenuLateral = itemsMenuLateral ?? new List<ElementoMenuLateral>
            {
                ElementoMenuLateral.Contacto,
                ElementoMenuLateral.AcercaDe,
                ElementoMenuLateral.Logout
            };
        }

        public async void MenuLateral_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Taps on anything other than an ElementoMenuLateral are ignored.
            if (!(e.Item is ElementoMenuLateral elemento) || !CanClick())
                return;

            DisableClick();
            try
            {
                if (elemento.Pagina != null)
                {
                    // The detail page is swapped for a new NavigationPage, and the previous detail
                    // stack is dropped.
                    Page pagina = UtilidadesVista.InstanciarPagina(elemento.Pagina);
                    if (elemento.NavegarPagina)
                        await MasterDetailPage.Detail.Navigation.PushAsync(pagina);
                    else
                        MasterDetailPage.Detail = new NavigationPage(pagina);
                }
                else if (elemento.Id == ElementoMenuLateral.ID_ACERCA_DE)
                {
                    await MasterDetailPage.Detail.Navigation.PushAsync(new AcercaDeVista());
                }
                else if (elemento.Id == ElementoMenuLateral.ID_LOGOUT)
                {
                    new ModeloSesion().CerrarSesion();
                    // Replacing MainPage removes the whole master-detail page, so the next line
                    // only acts on a page no longer shown.
                    Application.Current.MainPage = new NavigationPage(new LoginVista());
                }
                // Reached only without an exception; a failure leaves the menu open.
                MasterDetailPage.IsPresented = false;
            }
            catch (Exception ex)
            {
                Log.e("(MenuLateralModeloVista) MenuLateral_ItemTapped", "Error al abrir la opción del menú", ex);
            }
            finally
            {
                EnableClick();
            }
        }
    }
}
