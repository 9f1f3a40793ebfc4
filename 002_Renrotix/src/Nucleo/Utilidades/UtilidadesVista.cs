using Xamarin.Forms;
using System;
using System.Reflection;
using System.Threading.Tasks;
using System.Linq;

namespace Renrotix.Nucleo.Utilidades
{
    /// <summary>
    /// Clase de utilidades para vistas.
    /// </summary>
    public static class UtilidadesVista
    {
        /// <summary>
        /// Duración de las animaciones.
        /// </summary>
        private const uint ANIMATION_DURATION = 200;

        /// <summary>
        /// Duración de las animaciones de entrada.
        /// </summary>
        private const uint ANIMATION_IN_DURATION = 200;

        /// <summary>
        /// Duración de las animaciones de salida.
        /// </summary>
        private const uint ANIMATION_OUT_DURATION = 100;

        /// <summary>
        /// Método para buscar un tipo cuyo nombre es especificado en el ensamblado de la app.
        /// </summary>
        /// <param name="nombreTipo"></param>
        /// <returns></returns>
        public static Type BuscarTipoEnEnsamblado(string nombreTipo)
        {
            Type result;
            try
            {
                // Type names are compared without namespace across every loaded assembly; more
                // than one match makes SingleOrDefault throw, and that, like any reflection
                // failure, ends up as null.
                result = AppDomain.CurrentDomain.GetAssemblies()
                                    .SelectMany(x => x.GetTypes())
                                    .SingleOrDefault(t => t.Name == nombreTipo);
            }
            catch (Exception)
            {
                result = null;
            }

            return result;
        }

        /// <summary>
        /// Instancia un tipo de página.
        /// </summary>
        /// <param name="pagina"></param>
        /// <returns></returns>
        public static Page InstanciarPagina(Type pagina)
        {
            try
            {
                // A null type or one without a public parameterless constructor throws here and is
                // not caught.
                return (Page)Activator.CreateInstance(pagina);
            }
            catch (TargetInvocationException ex)
            {
                // The exception thrown by the page constructor is rethrown without the reflection
                // wrapper, so callers see the real error, though its original stack trace is lost.
                throw ex.InnerException;
            }
        }

        /// <summary>
        /// Instancia una página cuyo nombre es especificado.
        /// </summary>
        /// <param name="nombrePagina"></param>
        /// <returns></returns>
        public static Page InstanciarPagina(string nombrePagina)
        {
            Type type = BuscarTipoEnEnsamblado(nombrePagina);

            // An unknown name gives null instead of an exception; a found type that is not a Page
            // still fails on the cast.
            if (type == null)
            {
                return null;
            }

            return InstanciarPagina(type);
        }

        /// <summary>
        /// Indica si la página de un tipo específico está en la cima de la pila de navegación.
        /// </summary>
        /// <param name="tipoPagina"></param>
        /// <returns></returns>
        public static bool PaginaEstaEnTop(Type tipoPagina)
        {
            // Application.Current.MainPage must be set before calling; an exact type match is
            // required, so a subclass of the given type is not treated as the top page.
            var paginas = Application.Current.MainPage.Navigation.NavigationStack;
            return paginas != null && paginas.Count > 0 && paginas[paginas.Count - 1].GetType().Equals(tipoPagina);
        }

        /// <summary>
        /// Indica si la página de un tipo específico está en la cima de la pila de navegación.
        /// </summary>
        /// <param name="paginaBase"></param>
        /// <param name="tipoPagina"></param>
        /// <returns></returns>
        public static bool PaginaEstaEnTop(Page paginaBase, Type tipoPagina)
        {
            var paginas = paginaBase.Navigation.NavigationStack;
            return paginas != null && paginas.Count > 0 && paginas[paginas.Count - 1].GetType().Equals(tipoPagina);
        }

        /// <summary>
        /// Flashes to newColor and back to the colour it had before; being async void, callers
        /// cannot await it and its exceptions are not returned to them.
        /// </summary>
        public static async void VisualElementBackgroundChangeTo(VisualElement sender, EventArgs e, Color newColor, uint length = ANIMATION_DURATION)
        {
            // The starting colour is captured before the first animation so the second can restore
            // it.
            var actualColor = sender.BackgroundColor;
            await sender.ChangeBackgroundColorTo(newColor, length, easing: Easing.SinOut);
            await sender.ChangeBackgroundColorTo(actualColor, length, easing: Easing.SinIn);
        }

        /// <summary>
        /// Cambio de opacidad de un controlador de vista.
        /// </summary>
        /// <param name="sender">Controlador de vista.</param>
        /// <param name="e">Argumentos del evento.</param>
        /// <param name="opacy">Opacidad nueva.</param>
        /// <param name="length">Duración de la animación.</param>
        public static async Task ChangeOpacyToAnimation(VisualElement sender, EventArgs e, double opacy = 0.8, uint length = ANIMATION_DURATION)
        {
            // The second step always returns to full opacity 1, not to whatever opacity the
            // element had before.
            await ChangeOpacyTo(sender, e, opacy: opacy, length: length, easing: Easing.SinOut);
            await ChangeOpacyTo(sender, e, opacy: 1, length: length, easing: Easing.SinIn);
        }

        public static async Task ButtonZoomToAnimation(VisualElement sender, EventArgs e, double scale = 0.8, uint length = ANIMATION_DURATION)
        {
            // The element always goes back to scale 1, not to its earlier scale.
            await ChangeScaleTo(sender, e, scale, length, easing: Easing.SinOut);
            await ChangeScaleTo(sender, e, 1, length, easing: Easing.SinIn);
        }

        /// <summary>
        /// Método de extensión para cambiar el color de fondo de un VisualElement.
        /// </summary>
        /// <param name="self"></param>
        /// <param name="newColor"></param>
        /// <param name="length"></param>
        /// <param name="easing"></param>
        /// <returns></returns>
        public static Task<bool> ChangeBackgroundColorTo(this VisualElement self, Color newColor, uint length = ANIMATION_DURATION, Easing easing = null)
        {
            // When the animation is already running, the call does nothing and returns a task
            // already completed with false.
            var tcs = Task.FromResult(false);

            if (!self.AnimationIsRunning(nameof(ChangeBackgroundColorTo)))
            {
                // Save values in case of failing and ChangeBackgroundColorTo having to revert the action
                var fromColor = self.BackgroundColor;

                try
                {
                    // Each RGBA channel is interpolated linearly over t from 0 to 1; e.g. going
                    // from R 0.2 to R 1.0, t = 0.5 gives R 0.6.
                    Func<double, Color> transform = (t) =>
                        Color.FromRgba(fromColor.R + t * (newColor.R - fromColor.R),
                            fromColor.G + t * (newColor.G - fromColor.G),
                            fromColor.B + t * (newColor.B - fromColor.B),
                            fromColor.A + t * (newColor.A - fromColor.A));

                    tcs = self.TransmuteColorAnimation(nameof(ChangeBackgroundColorTo), transform, length, easing);
                }
                catch (Exception)
                {
                    // If the animation could not be started, the colour it had before is restored.
                    self.BackgroundColor = fromColor;
                }
            }

            return tcs;
        }

        /// <summary>
        /// Método para realizar la animación ChangeBackgroundColorTo.
        /// </summary>
        /// <param name="button"></param>
        /// <param name="name"></param>
        /// <param name="transform"></param>
        /// <param name="length"></param>
        /// <param name="easing"></param>
        /// <returns></returns>
        private static Task<bool> TransmuteColorAnimation(this VisualElement button, string name, Func<double, Color> transform, uint length, Easing easing)
        {
            // Null easing falls back to linear.
            easing = easing ?? Easing.Linear;
            var taskCompletionSource = new TaskCompletionSource<bool>();

            // The animation is named so that AnimationIsRunning can detect it; it ticks every 16
            // ms, and its finished callback completes the task with the cancelled flag.
            button.Animate(name, transform, color =>
            {
                button.BackgroundColor = color;
            }, 16, length, easing, (v, c) => taskCompletionSource.SetResult(c));

            return taskCompletionSource.Task;
        }

        /// <summary>
        /// Cambio de opacidad de un controlador de vista.
        /// </summary>
        /// <param name="sender">Controlador de vista.</param>
        /// <param name="e">Argumentos del evento.</param>
        /// <param name="opacy">Opacidad nueva.</param>
        /// <param name="length">Duración de la animación.</param>
        /// <param name="easing">Indica el tipo de comportamiento de la animación.</param>
        public static async Task ChangeOpacyTo(VisualElement sender, EventArgs e, double opacy, uint length = ANIMATION_DURATION, Easing easing = null)
        {
            await sender.FadeTo(opacy, length, easing);
        }

        /// <summary>
        /// Cambio de escala de un controlador de vista.
        /// </summary>
        /// <param name="sender">Controlador de vista.</param>
        /// <param name="e">Argumentos del evento.</param>
        /// <param name="newScale">Escala nueva.</param>
        /// <param name="length">Duración de la animación.</param>
        /// <param name="easing">Indica el tipo de comportamiento de la animación.</param>
        public static async Task ChangeScaleTo(VisualElement sender, EventArgs e, double newScale, uint length = ANIMATION_DURATION, Easing easing = null)
        {
            await sender.ScaleTo(newScale, length, easing);
        }
    }
}
