// Sustituto de Xamarin.Essentials para esta máquina (fuera de un teléfono el paquete real lanza
// NotImplementedInReferenceAssemblyException): solo los miembros que llama la app. La conectividad se
// lee de las interfaces de red de la máquina, las preferencias se guardan en un fichero bajo los datos
// locales del usuario, y el navegador, el marcador y el correo, que aquí no hay, escriben lo que abrirían.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.Text.Json;

namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        Unknown,
        None,
        Local,
        ConstrainedInternet,
        Internet
    }

    public static class Connectivity
    {
        /// <summary>Internet mientras haya una interfaz activa que no sea la de loopback.</summary>
        public static NetworkAccess NetworkAccess =>
            NetworkInterface.GetAllNetworkInterfaces().Any(i => i.OperationalStatus == OperationalStatus.Up
                && i.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                ? NetworkAccess.Internet : NetworkAccess.Local;
    }

    public static class Preferences
    {
        private static readonly object Bloqueo = new object();

        /// <summary>Fichero de preferencias de la app, bajo los datos locales del usuario.</summary>
        public static string Fichero => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify),
            "PriviZo", "preferencias.json");

        public static string Get(string clave, string porDefecto)
        {
            return Leer().TryGetValue(clave, out string valor) ? valor : porDefecto;
        }

        public static bool Get(string clave, bool porDefecto)
        {
            return Leer().TryGetValue(clave, out string valor) ? bool.Parse(valor) : porDefecto;
        }

        public static void Set(string clave, string valor)
        {
            lock (Bloqueo)
            {
                var valores = Leer();
                if (valor == null)
                    valores.Remove(clave);
                else
                    valores[clave] = valor;
                Directory.CreateDirectory(Path.GetDirectoryName(Fichero));
                File.WriteAllText(Fichero, JsonSerializer.Serialize(valores));
            }
        }

        public static void Set(string clave, bool valor)
        {
            Set(clave, valor.ToString());
        }

        private static Dictionary<string, string> Leer()
        {
            lock (Bloqueo)
            {
                return File.Exists(Fichero)
                    ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(Fichero))
                    : new Dictionary<string, string>();
            }
        }
    }

    public static class Clipboard
    {
        public static string Text { get; private set; }

        public static Task SetTextAsync(string texto)
        {
            Text = texto;
            return Task.CompletedTask;
        }
    }

    public static class Launcher
    {
        public static Task OpenAsync(Uri uri)
        {
            Console.WriteLine($"[Navegador] {uri}");
            return Task.CompletedTask;
        }
    }

    public static class PhoneDialer
    {
        public static void Open(string numero)
        {
            Console.WriteLine($"[Teléfono] {numero}");
        }
    }

    public class EmailMessage
    {
        public string Subject { get; set; }

        public string Body { get; set; }

        public List<string> To { get; set; }
    }

    public static class Email
    {
        public static Task ComposeAsync(EmailMessage mensaje)
        {
            Console.WriteLine($"[Correo] {string.Join(", ", mensaje.To)} «{mensaje.Subject}»");
            return Task.CompletedTask;
        }
    }
}
