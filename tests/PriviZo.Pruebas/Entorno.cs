using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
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

            servidor = WebApplication.CreateBuilder().Build();
            servidor.Urls.Add("http://127.0.0.1:0");
            new ServidorRenrotix.Servidor(Path.Combine(AppContext.BaseDirectory, "datos.json")).Mapear(servidor);
            servidor.StartAsync().Wait();
            Url = servidor.Urls.First();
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

        /// <summary>Inicia sesión desde la página de login y devuelve la pantalla que se abre.</summary>
        protected string IniciarSesion(string usuario = "ana", string pwd = "ana123", bool recordar = false)
        {
            string pantalla = Arrancar();
            Orden($"escribir {Numero(pantalla, "✎ Usuario")} {usuario}");
            Orden($"escribir {Numero(pantalla, "✎ Contraseña")} {pwd}");
            Orden($"escribir {Numero(pantalla, "✎ Servidor")} {Url}");
            if (recordar)
                Orden("tocar 7");
            Orden("tocar 8");
            return Tocar(pantalla, "Acceder");
        }

        public void Dispose()
        {
            Telefono?.Dispose();
            servidor.StopAsync().Wait();
            Directory.Delete(carpeta, true);
        }
    }
}
