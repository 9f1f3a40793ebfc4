/*
 * Backs a contact screen that shows a contact text, a phone number and an email address. The three
 * bound properties start from the values cached in Nucleo.AjustesPerso, so the screen has content
 * before anything loads. Each time the view appears, three lookups run concurrently and write
 * every non-null result both back to that cache and to the bound property. Tapping the number
 * opens the phone dialer, and tapping the address opens an email composer; if either action
 * throws, the value is copied to the clipboard instead and a toast confirms it.
 */
using Renrotix.Negocio.Modelo;
using Renrotix.Presentacion.ModeloVista;
using Renrotix.Nucleo.Utilidades;
using PriviZo.Negocio.Modelo;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Nucleo = PriviZo.Nucleo;
using PriviZo.Nucleo.Utilidades;
using static Renrotix.Nucleo.Utilidades.Diccionario.Traductor;

namespace PriviZo.Presentacion.ModeloVista
{
    public class ContactoModeloVista : BaseModeloVista
    {
        public string TextoContacto
        {
            get { return _textoContacto; }
            set { SetValue(ref _textoContacto, value); }
        }

        public string NumeroContacto
        {
            get { return _numeroContacto; }
            set { SetValue(ref _numeroContacto, value); }
        }

        public string CorreoContacto
        {
            get { return _correoContacto; }
            set { SetValue(ref _correoContacto, value); }
        }

        public ICommand NumeroContacto_TappedCommand => new Command(() => AbrirNumeroDeContacto());
        public ICommand CorreoContacto_TappedCommand => new Command(() => AbrirCorreoDeContacto().ConfigureAwait(false));

        /// <summary>
        /// These initial values are the last ones saved in settings, so they stay on screen until a
        /// lookup returns something non-null.
        /// </summary>
        private string _textoContacto = Nucleo.AjustesPerso.TextoContacto;
        private string _numeroContacto = Nucleo.AjustesPerso.NumeroContacto;
        private string _correoContacto = Nucleo.AjustesPerso.CorreoContacto;

        public ContactoModeloVista() : base() { }

        public override void OnAppearing()
        {
            // The task is not awaited, so OnAppearing returns at once and each property updates
            // whenever its own lookup finishes.
            CargarDatosApp().ConfigureAwait(false);
        }

        private async Task CargarDatosApp()
        {
            // All three tasks start while the list is built, so they run concurrently. WhenAll
            // rethrows only one exception, so the catch block walks every faulted task to log each
            // failure.
            var tasks = new List<Task>
            {
                CargarTextContactoAsync(),
                CargarCorreoContactoAsync(),
                CargarNumeroContactoAsync()
            };

            try
            {
                await Task.WhenAll(tasks);
            }
            catch (Exception)
            {
                foreach (var task in tasks.Where(t => t.IsFaulted))
                {
                    Log.e("(SolmeVan) CargarDatosApp", task.Exception.Message, task.Exception);
                }
            }
        }

        private async Task CargarTextContactoAsync()
        {
            // The text uses the translated lookup, while the email and number loaders below use
            // the raw value lookup.
            string datoCargado = await new ModeloConstante().ObtenerTraduccionConstanteSegundoPlano(ConstantesModeloConstante.NOMBRE_CONSTANTE_TEXTO_CONTACTO);

            // A null result leaves both the cached setting and the property unchanged; any other
            // string, including an empty one, replaces both.
            if (datoCargado != null)
            {
                Nucleo.AjustesPerso.TextoContacto = datoCargado;
                TextoContacto = datoCargado;
            }
        }

        private async Task CargarCorreoContactoAsync()
        {
            string datoCargado = await new ModeloConstante().ObtenerValorConstanteSegundoPlano(ConstantesModeloConstante.NOMBRE_CONSTANTE_CORREO_CONTACTO);

            if (datoCargado != null)
            {
                Nucleo.AjustesPerso.CorreoContacto = datoCargado;
                CorreoContacto = datoCargado;
            }
        }

        private async Task CargarNumeroContactoAsync()
        {
            string datoCargado = await new ModeloConstante().ObtenerValorConstanteSegundoPlano(ConstantesModeloConstante.NOMBRE_CONSTANTE_NUMERO_CONTACTO);

            if (datoCargado != null)
            {
                Nucleo.AjustesPerso.NumeroContacto = datoCargado;
                NumeroContacto = datoCargado;
            }
        }

        public void AbrirNumeroDeContacto()
        {
            try
            {
                // Spaces are stripped, so "600 123 456" is dialed as "600123456". Any exception
                // from the dialer falls back to copying the number.
                PhoneDialer.Open(NumeroContacto.Replace(" ", string.Empty));
            }
            catch (Exception)
            {
                CopiarNumeroDeContacto();
            }
        }

        public void CopiarNumeroDeContacto()
        {
            // The same stripping is applied, so the copied text matches what would have been
            // dialed. The toast appears right after the copy starts, without waiting for it.
            Clipboard.SetTextAsync(NumeroContacto.Replace(" ", string.Empty));
            UtilidadesDialogos.Toast(Traducir("vistaContacto.numeroCopiadoPortapapeles"));
        }

        public async Task AbrirCorreoDeContacto()
        {
            // The message has a single recipient and an empty subject and body; any exception from
            // the composer falls back to copying the address.
            var recipients = new List<string>() { CorreoContacto };
            try
            {
                await Email.ComposeAsync(new EmailMessage
                {
                    Subject = "",
                    Body = "",
                    To = recipients
                });
            }
            catch (Exception)
            {
                CopiarCorreoDeContacto();
            }
        }

        public void CopiarCorreoDeContacto()
        {
            Clipboard.SetTextAsync(CorreoContacto);
            UtilidadesDialogos.Toast(Traducir("vistaContacto.coreoCopiadoPortapapeles"));
        }
    }
}
