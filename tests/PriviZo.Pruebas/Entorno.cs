using System;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Logging;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PriviZo.Pruebas
{
    /// <summary>
    /// Lo que necesita cada prueba: el sustituto del servidor en un puerto libre de 127.0.0.1, unas
    /// preferencias nuevas del teléfono y su idioma; cada prueba arranca con ello la app en el teléfono.
    /// </summary>
    public abstract class Entorno : IDisposable
    {
        private readonly WebApplication servidor;
        private readonly string carpeta = Directory.CreateTempSubdirectory("prizivo-pruebas").FullName;

        protected string Url { get; }

        protected Telefono.Telefono Telefono { get; private set; }

        protected Entorno()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", carpeta);
            Environment.SetEnvironmentVariable("LANG", "es_ES.UTF-8");

            servidor = CrearServidor();
            new ServidorRenrotix.Servidor(Path.Combine(AppContext.BaseDirectory, "datos.json")).Mapear(servidor);
            servidor.StartAsync().Wait();
            Url = servidor.Urls.First();
        }

        /// <summary>Un servidor web en un puerto libre de 127.0.0.1, sin registro en la consola.</summary>
        public static WebApplication CrearServidor()
        {
            WebApplicationBuilder constructor = WebApplication.CreateBuilder();
            constructor.Logging.ClearProviders();
            WebApplication servidor = constructor.Build();
            servidor.Urls.Add("http://127.0.0.1:0");
            return servidor;
        }

        /// <summary>Arranca la app en un teléfono nuevo (cerrando el anterior) y devuelve la primera pantalla.</summary>
        protected string Arrancar()
        {
            Telefono?.Dispose();
            Telefono = new Telefono.Telefono();
            return Telefono.Arrancar();
        }

        protected string Orden(string orden) => Telefono.Orden(orden);

        /// <summary>Toca el primer elemento numerado de la pantalla que muestra el texto.</summary>
        protected string Tocar(string pantalla, string texto) => Orden("tocar " + Numero(pantalla, texto));

        /// <summary>El número del primer elemento que muestra el texto (hasta el siguiente elemento numerado).</summary>
        protected static string Numero(string pantalla, string texto)
        {
            Match linea = Regex.Matches(pantalla, @"\[(\d+)\] ((?:(?!\[\d+\] ).)*)", RegexOptions.Singleline).FirstOrDefault(m => m.Groups[2].Value.Contains(texto));
            Assert.True(linea != null, $"No hay «{texto}» en la pantalla:\n{pantalla}");
            return linea.Groups[1].Value;
        }

        /// <summary>
        /// Inicia sesión desde la página de login (en cualquier idioma: 3 usuario, 4 contraseña, 6 servidor,
        /// 7 recordar, 8 política, 10 acceder) y devuelve la pantalla que se abre.
        /// </summary>
        protected string IniciarSesion(string usuario = "ana", string pwd = "ana123", bool recordar = false)
        {
            Arrancar();
            Orden($"escribir 3 {usuario}");
            Orden($"escribir 4 {pwd}");
            Orden($"escribir 6 {Url}");
            if (recordar)
                Orden("tocar 7");
            Orden("tocar 8");
            return Orden("tocar 10");
        }

        protected void PararServidor() => servidor.StopAsync().Wait();

        /// <summary>Reserva un puesto de 8:00 a 14:00 del día dado directamente en el servidor, como otro usuario haría.</summary>
        protected void ReservarEnServidor(string usuario, string pwd, long idPuesto, DateTime dia)
        {
            string token = TokenDelServidor(usuario, pwd);
            using (var http = new HttpClient { BaseAddress = new Uri(Url) })
            {
                http.DefaultRequestHeaders.TryAddWithoutValidation("Authorization", Convert.ToBase64String(Encoding.UTF8.GetBytes(token)));
                string fecha = dia.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                var cuerpo = new StringContent($"{{\"idPuesto\":{idPuesto},\"fechaInicio\":\"{fecha} 08:00:00\",\"fechaFin\":\"{fecha} 14:00:00\"}}", Encoding.UTF8, "application/json");
                Assert.Contains("\"objeto\":true", http.PostAsync("appRest/appPt/pt/reserva", cuerpo).Result.Content.ReadAsStringAsync().Result);
            }
        }

        /// <summary>El token cifrado que da el login del servidor sustituto.</summary>
        protected string TokenDelServidor(string usuario, string pwd)
        {
            using (var http = new HttpClient { BaseAddress = new Uri(Url) })
            {
                http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(usuario + ":" + pwd)));
                return JsonDocument.Parse(http.GetStringAsync("appRest/genericos/login?NOMBRE_MODULO=APP_PT").Result)
                    .RootElement.GetProperty("objeto").GetProperty("idsEncriptadas").GetString();
            }
        }

        protected static string Fecha(DateTime dia) => dia.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);

        public void Dispose()
        {
            Telefono?.Dispose();
            servidor.StopAsync().Wait();
            Directory.Delete(carpeta, true);
        }
    }
}
