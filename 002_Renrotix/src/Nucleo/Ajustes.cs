/*
 * Application settings, held in three ways. Links, metadata and request timeouts live in memory,
 * and NombreModulo, Idioma and any changed timeouts or culture go back to their defaults on each
 * start. Device details are read from CrossDeviceInfo on every access. Session and login data are
 * kept in Xamarin.Essentials preferences under each property's own name, so they persist until
 * overwritten. Preference-backed getters read the store on each access rather than caching.
 */
using System.Globalization;
using System.Reflection;
using Plugin.DeviceInfo;
using Xamarin.Essentials;

namespace Renrotix.Nucleo
{
    /// <summary>
    /// Ajustes de la aplicación. Los datos de sesión y del formulario de login se guardan en las
    /// preferencias del dispositivo, de modo que el siguiente arranque los encuentra.
    /// </summary>
    public static class Ajustes
    {
        #region Enlaces
        /// <summary>
        /// The trailing slash lets the links below be built by plain concatenation with a page name
        /// such as "politica-privacidad".
        /// </summary>
        private const string URL_NUBE = "https://nube.servidor.example/";

        public static string EnlaceWebRenrotix => URL_NUBE;
        public static string EnlacePoliticaPrivacidadRenrotix => URL_NUBE + "politica-privacidad";
        public static string EnlacePoliticaPrivacidadAppRenrotix => URL_NUBE + "politica-privacidad-app";
        #endregion

        #region Aplicación
        /// <summary>Nombre del módulo que se envía a los servicios web; lo fija SolmeVan.Init().</summary>
        public static string NombreModulo { get; set; }

        /// <summary>
        /// The version of the assembly that holds Ajustes, written as major.minor.build.revision.
        /// </summary>
        public static string VersionApp => typeof(Ajustes).GetTypeInfo().Assembly.GetName().Version.ToString();

        /// <summary>Tiempos de espera de las llamadas a servicios web, en milisegundos.</summary>
        public static int RequestTimeOut { get; set; } = 30000;
        /// <summary>
        /// 30000 ms, which is 30 seconds, like RequestTimeOut.
        /// </summary>
        public static int ReadWriteTimeout { get; set; } = 30000;

        /// <summary>Cultura e idioma (dos letras) de la app; los fija GestorIdioma.</summary>
        public static CultureInfo Cultura { get; set; } = CultureInfo.CurrentCulture;
        /// <summary>
        /// Stays null until something assigns it.
        /// </summary>
        public static string Idioma { get; set; }
        #endregion

        #region Dispositivo
        /// <summary>
        /// Each read goes to CrossDeviceInfo.Current, so nothing here is cached.
        /// </summary>
        public static string IdDispositivo => CrossDeviceInfo.Current.Id;
        public static string VersionDispositivo => CrossDeviceInfo.Current.Version;
        public static string FabricanteDispositivo => CrossDeviceInfo.Current.Manufacturer;
        public static string ModeloDispositivo => CrossDeviceInfo.Current.Model;
        #endregion

        #region Sesión y formulario de login
        /// <summary>
        /// Reads as false if it was never stored.
        /// </summary>
        public static bool RecordarPwd
        {
            get => Preferences.Get(nameof(RecordarPwd), false);
            set => Preferences.Set(nameof(RecordarPwd), value);
        }

        public static bool AceptarPolitica
        {
            get => Preferences.Get(nameof(AceptarPolitica), false);
            set => Preferences.Set(nameof(AceptarPolitica), value);
        }

        /// <summary>
        /// The string properties from here down read as null when nothing has been stored under
        /// their name.
        /// </summary>
        public static string TokenSesion
        {
            get => Preferences.Get(nameof(TokenSesion), null);
            set => Preferences.Set(nameof(TokenSesion), value);
        }

        public static string IdUsuario
        {
            get => Preferences.Get(nameof(IdUsuario), null);
            set => Preferences.Set(nameof(IdUsuario), value);
        }

        public static string IdSesion
        {
            get => Preferences.Get(nameof(IdSesion), null);
            set => Preferences.Set(nameof(IdSesion), value);
        }

        public static string NombreUsuario
        {
            get => Preferences.Get(nameof(NombreUsuario), null);
            set => Preferences.Set(nameof(NombreUsuario), value);
        }

        public static string NombreUsuarioPantalla
        {
            get => Preferences.Get(nameof(NombreUsuarioPantalla), null);
            set => Preferences.Set(nameof(NombreUsuarioPantalla), value);
        }

        public static string PwdUsuario
        {
            get => Preferences.Get(nameof(PwdUsuario), null);
            set => Preferences.Set(nameof(PwdUsuario), value);
        }

        public static string IdentificadorServidor
        {
            get => Preferences.Get(nameof(IdentificadorServidor), null);
            set => Preferences.Set(nameof(IdentificadorServidor), value);
        }

        public static string IdentificadorServidorPantalla
        {
            get => Preferences.Get(nameof(IdentificadorServidorPantalla), null);
            set => Preferences.Set(nameof(IdentificadorServidorPantalla), value);
        }

        public static string UrlServidor
        {
            get => Preferences.Get(nameof(UrlServidor), null);
            set => Preferences.Set(nameof(UrlServidor), value);
        }
        #endregion
    }
}
