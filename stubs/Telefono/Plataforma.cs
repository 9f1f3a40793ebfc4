// Sustituto de la capa de plataforma de Xamarin.Forms (Android e iOS no se pueden tener aquí): el hilo
// principal de la interfaz, los servicios de plataforma, el ticker de las animaciones, los recursos de
// sistema y las interfaces de plataforma que la app pide al DependencyService (ILocalize e IToast).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Renrotix.Nucleo.Utilidades;
using Renrotix.Nucleo.Utilidades.Diccionario;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Telefono
{
    /// <summary>
    /// El hilo principal del teléfono: ejecuta en orden lo que se le envía, también las continuaciones
    /// de los await que empiezan en él.
    /// </summary>
    public sealed class HiloUI : SynchronizationContext
    {
        private readonly BlockingCollection<(SendOrPostCallback, object)> cola = new BlockingCollection<(SendOrPostCallback, object)>();
        private readonly Thread hilo;
        private int pendientes;

        public HiloUI()
        {
            hilo = new Thread(Bucle) { IsBackground = true, Name = "UI" };
            hilo.Start();
        }

        public bool EsHiloUI => Thread.CurrentThread == hilo;

        /// <summary>Trabajo encolado o en curso.</summary>
        public int Pendientes => Volatile.Read(ref pendientes);

        private void Bucle()
        {
            SetSynchronizationContext(this);
            foreach (var (accion, estado) in cola.GetConsumingEnumerable())
            {
                try
                {
                    accion(estado);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("[Excepción] " + ex);
                }
                finally
                {
                    Interlocked.Decrement(ref pendientes);
                }
            }
        }

        public override void Post(SendOrPostCallback accion, object estado)
        {
            Interlocked.Increment(ref pendientes);
            if (cola.IsAddingCompleted || !cola.TryAdd((accion, estado)))
                Interlocked.Decrement(ref pendientes);
        }

        public override void Send(SendOrPostCallback accion, object estado)
        {
            Ejecutar(() => { accion(estado); return true; });
        }

        public override SynchronizationContext CreateCopy() => this;

        /// <summary>Ejecuta la función en el hilo principal y espera su resultado.</summary>
        public T Ejecutar<T>(Func<T> funcion)
        {
            if (EsHiloUI)
                return funcion();

            T resultado = default;
            ExceptionDispatchInfo error = null;
            using (var hecho = new ManualResetEventSlim())
            {
                Post(_ =>
                {
                    try { resultado = funcion(); }
                    catch (Exception ex) { error = ExceptionDispatchInfo.Capture(ex); }
                    finally { hecho.Set(); }
                }, null);
                hecho.Wait();
            }
            error?.Throw();
            return resultado;
        }

        public void Detener() => cola.CompleteAdding();

        public bool Detenido => cola.IsAddingCompleted;
    }

    /// <summary>Cuenta las peticiones HTTP en curso, para esperar a que la app reciba sus respuestas.</summary>
    public sealed class ObservadorHttp : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        private static int enCurso;

        public static int EnCurso => Volatile.Read(ref enCurso);

        public void OnNext(DiagnosticListener emisor)
        {
            if (emisor.Name == "HttpHandlerDiagnosticListener")
                emisor.Subscribe(this);
        }

        public void OnNext(KeyValuePair<string, object> evento)
        {
            if (evento.Key == "System.Net.Http.Request")
                Interlocked.Increment(ref enCurso);
            else if (evento.Key == "System.Net.Http.Response")
                Interlocked.Decrement(ref enCurso);
        }

        public void OnCompleted() { }

        public void OnError(Exception error) { }
    }

    public sealed class ServiciosPlataforma : IPlatformServices
    {
        private readonly HiloUI hiloUI;

        public ServiciosPlataforma(HiloUI hiloUI)
        {
            this.hiloUI = hiloUI;
        }

        public bool IsInvokeRequired => !hiloUI.EsHiloUI;

        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action accion) => hiloUI.Post(_ => accion(), null);

        /// <summary>El ticker de las animaciones de la app, una vez creado.</summary>
        public TickerTelefono TickerApp { get; private set; }

        public Ticker CreateTicker() => TickerApp = new TickerTelefono(hiloUI);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string texto) => GetMD5Hash(texto);

        public string GetMD5Hash(string texto) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(texto)));

        public double GetNamedSize(NamedSize tamano, Type tipo, bool absoluto)
        {
            switch (tamano)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small:
                case NamedSize.Caption: return 12;
                case NamedSize.Medium:
                case NamedSize.Subtitle: return 16;
                case NamedSize.Large:
                case NamedSize.Header: return 20;
                case NamedSize.Title: return 24;
                default: return 14;
            }
        }

        public Color GetNamedColor(string nombre) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancelacion)
        {
            using (var cliente = new HttpClient())
                return new MemoryStream(await cliente.GetByteArrayAsync(uri, cancelacion));
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

        public void OpenUriAction(Uri uri) => Console.WriteLine($"[Navegador] {uri}");

        public void StartTimer(TimeSpan intervalo, Func<bool> accion)
        {
            Timer temporizador = null;
            temporizador = new Timer(_ => hiloUI.Post(__ =>
            {
                if (!accion())
                    temporizador.Dispose();
            }, null), null, intervalo, intervalo);
        }

        public void QuitApplication() { }

        public SizeRequest GetNativeSize(VisualElement vista, double anchoMaximo, double altoMaximo) => new SizeRequest(new Size(100, 20));
    }

    /// <summary>
    /// Ticker de las animaciones: mientras hay animaciones avisa cada 16 ms en el hilo principal, con el
    /// tiempo corriendo cuatro veces más deprisa, para que terminen pronto.
    /// </summary>
    public sealed class TickerTelefono : Ticker
    {
        private readonly HiloUI hiloUI;
        private Timer temporizador;

        public TickerTelefono(HiloUI hiloUI)
        {
            this.hiloUI = hiloUI;
        }

        public bool Activo => temporizador != null;

        protected override void EnableTimer()
        {
            temporizador = new Timer(_ =>
            {
                if (hiloUI.Detenido)
                    DisableTimer();
                else
                    hiloUI.Post(__ => Avisar(), null);
            }, null, 0, 16);
        }

        /// <summary>
        /// Como el reloj de fotogramas de un teléfono, avisa fuera del contexto del hilo principal: lo que
        /// espera a una animación que termina sigue después, en la cola del hilo, y no dentro del aviso.
        /// </summary>
        private void Avisar()
        {
            SynchronizationContext.SetSynchronizationContext(null);
            try
            {
                SendSignals(64);
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(hiloUI);
            }
        }

        protected override void DisableTimer()
        {
            temporizador?.Dispose();
            temporizador = null;
        }
    }

    public sealed class InfoPantalla : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);

        public override Size ScaledScreenSize => new Size(360, 640);

        public override double ScalingFactor => 3;
    }

    public sealed class RecursosSistema : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>La cultura del teléfono es la de esta máquina, de LANG (en_US.UTF-8 da en-US).</summary>
    public sealed class Localizacion : ILocalize
    {
        public CultureInfo GetCurrentCultureInfo()
        {
            string lang = (Environment.GetEnvironmentVariable("LANG") ?? "").Split('.', '@')[0].Replace('_', '-');
            try
            {
                return lang == "" || lang == "C" || lang == "POSIX" ? CultureInfo.InvariantCulture : new CultureInfo(lang);
            }
            catch (CultureNotFoundException)
            {
                return CultureInfo.InvariantCulture;
            }
        }

        public void SetLocale(CultureInfo cultura)
        {
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = cultura;
            CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = cultura;
        }
    }

    public sealed class ToastTelefono : IToast
    {
        public void Mostrar(string mensaje) => Console.WriteLine($"[Toast] {mensaje}");
    }
}
