// Sustituto del teléfono: arranca la app como un teléfono (PriviZo.SolmeVan.Init() y new App()), le
// manda Start y los Appearing y Disappearing de las páginas que entran o salen de la vista, responde a
// las alertas, muestra la pantalla como texto y ejecuta las órdenes del usuario.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using FFImageLoading.Forms;
using Renrotix.Nucleo.Utilidades;
using Renrotix.Nucleo.Utilidades.Diccionario;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Telefono
{
    public sealed class Telefono : IDisposable
    {
        private const int ESPERA_MAXIMA_MS = 20000;
        private const int CALMA_MS = 100;

        private static readonly IDisposable SuscripcionHttp = DiagnosticListener.AllListeners.Subscribe(new ObservadorHttp());

        private readonly HiloUI hiloUI = new HiloUI();
        private ServiciosPlataforma servicios;
        private readonly StringWriter salida = new StringWriter();
        private readonly TextWriter consolaOriginal = Console.Out;
        private readonly List<AlertArguments> alertas = new List<AlertArguments>();
        private readonly List<Action> acciones = new List<Action>();
        private readonly List<Element> numerados = new List<Element>();
        private List<Page> visibles = new List<Page>();
        private bool indicadorActivo;

        public Telefono()
        {
            Console.SetOut(TextWriter.Synchronized(salida));
        }

        /// <summary>Arranca la app como la actividad principal de un teléfono y devuelve la primera pantalla.</summary>
        public string Arrancar()
        {
            hiloUI.Ejecutar(() =>
            {
                Device.PlatformServices = servicios = new ServiciosPlataforma(hiloUI);
                Ticker.SetDefault(null);
                Device.Info = new InfoPantalla();
                Device.SetIdiom(TargetIdiom.Phone);
                DependencyService.RegisterSingleton<ISystemResourcesProvider>(new RecursosSistema());
                DependencyService.RegisterSingleton<ILocalize>(new Localizacion());
                DependencyService.RegisterSingleton<IToast>(new ToastTelefono());
                MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (pagina, alerta) => alertas.Add(alerta));

                PriviZo.SolmeVan.Init();
                var app = new Renrotix.App();
                app.SendStart();
                return app;
            });
            return Pantalla();
        }

        /// <summary>
        /// Ejecuta una orden del usuario, espera a que la app termine lo que hace y devuelve la pantalla;
        /// null para salir.
        /// </summary>
        public string Orden(string linea)
        {
            string[] partes = (linea ?? "").Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (partes.Length == 0)
                return Pantalla();
            if (partes[0] == "salir")
                return null;

            hiloUI.Ejecutar(() =>
            {
                try
                {
                    Ejecutar(partes);
                }
                catch (Exception ex) when (ex is FormatException || ex is ArgumentException || ex is InvalidCastException || ex is InvalidOperationException || ex is NullReferenceException)
                {
                    Console.WriteLine("(orden no válida: " + linea + ")");
                }
                return true;
            });
            return Pantalla();
        }

        /// <summary>Ejecuta una acción en el hilo principal del teléfono, como haría la propia app.</summary>
        public T EnHiloUI<T>(Func<T> accion) => hiloUI.Ejecutar(accion);

        private void Ejecutar(string[] partes)
        {
            int Numero(int i) => int.Parse(partes[i], CultureInfo.InvariantCulture);
            Element Elemento() => numerados[Numero(1) - 1];

            switch (partes[0])
            {
                case "tocar":
                    acciones[Numero(1) - 1]();
                    break;
                // Text is set in one step, so handlers see a single TextChanged carrying the whole
                // text. On an Android phone the input renderer updates Text as each character is
                // typed, which raises TextChanged once per keystroke.
                case "escribir":
                    ((InputView)Elemento()).Text = partes.Length > 2 ? partes[2] : "";
                    break;
                case "elegir":
                    ((Picker)Elemento()).SelectedIndex = Numero(2) - 1;
                    break;
                case "fecha":
                    ((DatePicker)Elemento()).Date = DateTime.ParseExact(partes[2], "dd/MM/yyyy", CultureInfo.InvariantCulture);
                    break;
                case "actualizar":
                    var lista = (ListView)Elemento();
                    lista.IsRefreshing = true;
                    lista.SendRefreshing();
                    break;
                case "menu":
                    MasterDetailPage principal = visibles.OfType<MasterDetailPage>().LastOrDefault();
                    if (principal != null)
                        principal.IsPresented = true;
                    break;
                case "atras":
                    MasterDetailPage conMenu = visibles.OfType<MasterDetailPage>().LastOrDefault(p => p.IsPresented);
                    if (conMenu != null)
                        conMenu.IsPresented = false;
                    else if (!Application.Current.MainPage.SendBackButtonPressed())
                        Console.WriteLine("(no hay página anterior)");
                    break;
                default:
                    throw new FormatException();
            }
        }

        #region Espera
        /// <summary>
        /// Espera a que la app se calme: nada encolado en el hilo principal ni en el pool de hilos, ninguna
        /// petición HTTP ni animación en curso y ningún indicador de actividad a la vista, durante CALMA_MS
        /// (como mucho ESPERA_MAXIMA_MS).
        /// </summary>
        private void Esperar()
        {
            var reloj = Stopwatch.StartNew();
            var calma = Stopwatch.StartNew();
            while (reloj.ElapsedMilliseconds < ESPERA_MAXIMA_MS)
            {
                Thread.Sleep(10);
                bool ocupada = hiloUI.Ejecutar(() =>
                {
                    ActualizarVisibles();
                    if (alertas.Count > 0)
                        return false;
                    indicadorActivo = false;
                    Pintar(new StringBuilder());
                    return indicadorActivo;
                });
                if (ocupada || hiloUI.Pendientes > 0 || ObservadorHttp.EnCurso > 0 || ThreadPool.PendingWorkItemCount > 0 || servicios.TickerApp?.Activo == true)
                    calma.Restart();
                else if (calma.ElapsedMilliseconds >= CALMA_MS)
                    return;
            }
        }

        /// <summary>Manda Appearing a las páginas que entran en la vista y Disappearing a las que salen.</summary>
        private void ActualizarVisibles()
        {
            var ahora = new List<Page>();
            Recoger(Application.Current?.MainPage, ahora);
            foreach (Page pagina in visibles.Except(ahora).Reverse())
                pagina.SendDisappearing();
            foreach (Page pagina in ahora.Except(visibles))
            {
                // On a phone, the platform renderers set IsPlatformEnabled and send Appearing as a
                // page is shown. Here no renderer is attached, so this polling does both. The
                // events therefore arrive only when the app is next checked after an order, not at
                // the moment of navigation.
                pagina.IsPlatformEnabled = true;
                pagina.SendAppearing();
            }
            visibles = ahora;
        }

        private static void Recoger(Page pagina, List<Page> paginas)
        {
            if (pagina == null)
                return;
            paginas.Add(pagina);
            switch (pagina)
            {
                case NavigationPage navegacion:
                    Recoger(navegacion.CurrentPage, paginas);
                    break;
                case MasterDetailPage principal:
                    Recoger(principal.Detail, paginas);
                    if (principal.IsPresented)
                        Recoger(principal.Master, paginas);
                    break;
                case TabbedPage pestanas:
                    Recoger(pestanas.CurrentPage, paginas);
                    break;
            }
        }
        #endregion

        #region Pantalla
        private string Pantalla()
        {
            Esperar();
            return hiloUI.Ejecutar(() =>
            {
                var texto = new StringBuilder();
                texto.Append(salida.ToString());
                salida.GetStringBuilder().Clear();
                acciones.Clear();
                numerados.Clear();
                Pintar(texto);
                return texto.ToString();
            });
        }

        private void Pintar(StringBuilder texto)
        {
            if (alertas.Count > 0)
            {
                // Alerts are queued and painted in place of the page, one at a time, until they
                // are answered by number. A phone shows each one as a native dialog instead.
                AlertArguments alerta = alertas[0];
                texto.AppendLine("┌── " + (alerta.Title ?? "Alerta").Replace("\n", "\n│ "));
                texto.AppendLine("│ " + alerta.Message?.Replace("\n", "\n│ "));
                if (alerta.Accept != null)
                    texto.AppendLine("│ " + Numerar(null, () => Responder(alerta, true)) + alerta.Accept);
                if (alerta.Cancel != null)
                    texto.AppendLine("│ " + Numerar(null, () => Responder(alerta, false)) + alerta.Cancel);
                texto.AppendLine("└──");
                return;
            }
            PintarPagina(Application.Current?.MainPage, texto);
        }

        private void Responder(AlertArguments alerta, bool resultado)
        {
            alertas.Remove(alerta);
            alerta.SetResult(resultado);
        }

        private void PintarPagina(Page pagina, StringBuilder texto)
        {
            switch (pagina)
            {
                case NavigationPage navegacion:
                    PintarPagina(navegacion.CurrentPage, texto);
                    break;
                case MasterDetailPage principal:
                    if (principal.IsPresented)
                    {
                        texto.AppendLine("════ " + Traductor.Traducir("menuLateral.titulo") + " ════");
                        PintarVista(principal.Master is ContentPage menu ? menu.Content : null, texto, "");
                    }
                    else
                        PintarPagina(principal.Detail, texto);
                    break;
                case TabbedPage pestanas:
                    texto.AppendLine("════ " + pestanas.Title + " ════");
                    foreach (Page pestana in pestanas.Children)
                    {
                        string marca = pestana == pestanas.CurrentPage ? " (actual)" : "";
                        texto.AppendLine(Numerar(null, () => pestanas.CurrentPage = pestana) + "pestaña " + pestana.Title + marca);
                    }
                    texto.AppendLine("──── " + pestanas.CurrentPage?.Title + " ────");
                    PintarVista((pestanas.CurrentPage as ContentPage)?.Content, texto, "");
                    break;
                case ContentPage contenido:
                    texto.AppendLine("════ " + contenido.Title + " ════");
                    PintarVista(contenido.Content, texto, "");
                    break;
            }
        }

        private void PintarVista(Element elemento, StringBuilder texto, string sangria)
        {
            if (elemento == null || (elemento is VisualElement visual && !visual.IsVisible))
                return;

            TapGestureRecognizer[] toques = (elemento as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().ToArray() ?? new TapGestureRecognizer[0];
            string numero = toques.Length > 0 ? Numerar(elemento, () => Array.ForEach(toques, t => t.SendTapped((View)elemento))) : "";
            string desactivado = elemento is VisualElement v && !v.IsEnabled ? " (desactivado)" : "";

            switch (elemento)
            {
                case Label etiqueta:
                    string contenido = etiqueta.FormattedText?.ToString() ?? etiqueta.Text;
                    if (!string.IsNullOrEmpty(contenido) || numero != "")
                        texto.AppendLine(sangria + numero + contenido);
                    return;
                case Entry entrada:
                    string valor = entrada.IsPassword ? new string('•', entrada.Text?.Length ?? 0) : entrada.Text;
                    texto.AppendLine(sangria + Numerar(entrada, null) + "✎ " + entrada.Placeholder + ": " + valor + desactivado);
                    return;
                case Button boton:
                    // A tap raises only Clicked. On Android, the button renderer also raises
                    // Pressed and Released around the click, so handlers of those two events never
                    // run here.
                    texto.AppendLine(sangria + Numerar(boton, () => { if (boton.IsEnabled) boton.SendClicked(); }) + "[ " + boton.Text + " ]" + desactivado);
                    return;
                case ImageButton botonImagen:
                    texto.AppendLine(sangria + Numerar(botonImagen, () => { if (botonImagen.IsEnabled) botonImagen.SendClicked(); }) + "[ imagen " + NombreImagen(botonImagen.Source) + " ]" + desactivado);
                    return;
                case Xamarin.Forms.Switch interruptor:
                    texto.AppendLine(sangria + Numerar(interruptor, () => interruptor.IsToggled = !interruptor.IsToggled) + (interruptor.IsToggled ? "(x)" : "( )") + desactivado);
                    return;
                case DatePicker fecha:
                    texto.AppendLine(sangria + Numerar(fecha, null) + "fecha " + fecha.Date.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture)
                        + " (de " + fecha.MinimumDate.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture) + " a " + fecha.MaximumDate.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture) + ")" + desactivado);
                    return;
                case Picker selector:
                    string elegido = selector.SelectedIndex >= 0 && selector.SelectedIndex < selector.Items.Count ? selector.Items[selector.SelectedIndex] : "—";
                    texto.AppendLine(sangria + Numerar(selector, null) + "selector " + selector.Title + ": " + elegido + desactivado);
                    for (int i = 0; i < selector.Items.Count; i++)
                        texto.AppendLine(sangria + "    " + (i + 1) + ") " + selector.Items[i]);
                    return;
                case Image imagen:
                    if (imagen.Source != null || numero != "")
                        texto.AppendLine(sangria + numero + "(imagen " + NombreImagen(imagen.Source) + ")");
                    return;
                case CachedImage imagenCache:
                    texto.AppendLine(sangria + numero + "(imagen " + NombreImagen(imagenCache.Source) + ")");
                    return;
                case ActivityIndicator indicador:
                    if (indicador.IsRunning)
                    {
                        indicadorActivo = true;
                        texto.AppendLine(sangria + "(cargando…)");
                    }
                    return;
                case ListView lista:
                    PintarLista(lista, texto, sangria);
                    return;
                case BoxView _:
                    return;
            }

            if (numero != "")
            {
                texto.AppendLine(sangria + numero + "▸");
                sangria += "    ";
            }
            foreach (Element hijo in elemento.LogicalChildren)
                PintarVista(hijo, texto, sangria);
        }

        private void PintarLista(ListView lista, StringBuilder texto, string sangria)
        {
            if (lista.IsPullToRefreshEnabled)
            {
                texto.AppendLine(sangria + Numerar(lista, null) + "lista" + (lista.IsRefreshing ? " (actualizando…)" : ""));
                indicadorActivo |= lista.IsRefreshing;
            }
            if (lista.Header is Element cabecera)
                PintarVista(cabecera, texto, sangria);

            var filas = (ITemplatedItemsList<Cell>)lista.TemplatedItems;
            if (lista.IsGroupingEnabled)
            {
                for (int g = 0; g < filas.Count; g++)
                {
                    ITemplatedItemsList<Cell> grupo = filas.GetGroup(g);
                    texto.AppendLine(sangria + "── " + (grupo.HeaderContent as TextCell)?.Text + " ──");
                    for (int i = 0; i < grupo.Count; i++)
                    {
                        int indiceGrupo = g, indice = i;
                        PintarFila(grupo[i], () => lista.NotifyRowTapped(indiceGrupo, indice, grupo[indice]), texto, sangria);
                    }
                }
            }
            else
            {
                for (int i = 0; i < filas.Count; i++)
                {
                    int indice = i;
                    PintarFila(filas[i], () => lista.NotifyRowTapped(indice, filas[indice]), texto, sangria);
                }
            }
        }

        private void PintarFila(Cell celda, Action tocar, StringBuilder texto, string sangria)
        {
            switch (celda)
            {
                case TextCell celdaTexto:
                    texto.AppendLine(sangria + Numerar(celda, tocar) + celdaTexto.Text + (string.IsNullOrEmpty(celdaTexto.Detail) ? "" : " — " + celdaTexto.Detail));
                    break;
                case ViewCell celdaVista when celdaVista.View != null:
                    if (celdaVista.View.GestureRecognizers.Count > 0)
                        PintarVista(celdaVista.View, texto, sangria);
                    else
                    {
                        texto.AppendLine(sangria + Numerar(celda, tocar) + "fila");
                        PintarVista(celdaVista.View, texto, sangria + "    ");
                    }
                    break;
            }
        }

        /// <summary>Da número a un elemento que se puede tocar, escribir o elegir, y devuelve "[n] ".</summary>
        private string Numerar(Element elemento, Action tocar)
        {
            numerados.Add(elemento);
            acciones.Add(tocar ?? (() => throw new InvalidOperationException()));
            return "[" + numerados.Count + "] ";
        }

        private static string NombreImagen(ImageSource imagen)
        {
            switch (imagen)
            {
                case FileImageSource fichero: return fichero.File;
                case UriImageSource uri: return uri.Uri?.ToString();
                case null: return "—";
                default: return "descargada";
            }
        }
        #endregion

        public void Dispose()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            hiloUI.Detener();
            Console.SetOut(consolaOriginal);
        }
    }
}
