/*
 * Shows messages to the user from any thread. Toasts are sent to the main thread and go to the
 * platform IToast service looked up on each call. Alerts and questions run DisplayAlert on the
 * current MainPage in the main thread, with translated button labels. The overloads that take a
 * code add it in parentheses.
 */
using System.Threading.Tasks;
using Renrotix.Nucleo.Utilidades.Diccionario;
using Xamarin.Forms;

namespace Renrotix.Nucleo.Utilidades
{
    /// <summary>
    /// Alertas, preguntas y mensajes toast de la aplicación; las alertas y preguntas se muestran en
    /// la página principal actual, en el hilo principal.
    /// </summary>
    public static class UtilidadesDialogos
    {
        public static void Toast(string mensaje)
        {
            // If no IToast is registered, Get returns null and the toast is silently skipped.
            Device.BeginInvokeOnMainThread(() => DependencyService.Get<IToast>()?.Mostrar(mensaje));
        }

        public static void Toast(string mensaje, int codigo)
        {
            Toast(ConCodigo(mensaje, codigo));
        }

        public static void Alerta(string mensaje)
        {
            // The task is discarded, so the caller goes on without waiting for the alert to be
            // dismissed.
            _ = AlertaAsync(mensaje);
        }

        public static void Alerta(string mensaje, int codigo)
        {
            Alerta(ConCodigo(mensaje, codigo));
        }

        public static Task AlertaAsync(string mensaje)
        {
            return Device.InvokeOnMainThreadAsync(() =>
                Application.Current.MainPage.DisplayAlert(null, mensaje, Traductor.Traducir("general.aceptar")));
        }

        public static Task<bool> PreguntaAceptarCancelar(string texto)
        {
            return PreguntaAceptarCancelar(null, texto);
        }

        public static Task<bool> PreguntaAceptarCancelar(string titulo, string texto)
        {
            // DisplayAlert gives true for the accept button and false for cancel.
            return Device.InvokeOnMainThreadAsync(() =>
                Application.Current.MainPage.DisplayAlert(titulo, texto, Traductor.Traducir("general.aceptar"), Traductor.Traducir("general.cancelar")));
        }

        private static string ConCodigo(string mensaje, int codigo)
        {
            // Example: ConCodigo("Error de red", 500) gives "Error de red (500)".
            return $"{mensaje} ({codigo})";
        }
    }
}
