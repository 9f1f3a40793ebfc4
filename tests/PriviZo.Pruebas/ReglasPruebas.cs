/*
 * Groups xUnit tests into three classes: two call framework and product code directly, and one
 * inherits Entorno so each test runs the app on a fresh phone against the local test server. The
 * phone tests drive the app with text commands, read each screen back as plain text, and use HTTP
 * calls straight to the server to set up or fetch data. Ajustes is static state: Cultura,
 * TokenSesion and UrlServidor persist from one test to the next. Arrancar or IniciarSesion must
 * run before anything that touches Telefono.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using PriviZo.Negocio.Modelo;
using PriviZo.Nucleo.Modelo;
using PriviZo.Nucleo.Modelo.ServicioWeb;
using PriviZo.Nucleo.Utilidades.Converter;
using Renrotix.Negocio.Modelo;
using Renrotix.Nucleo;
using Renrotix.Nucleo.Utilidades;
using Renrotix.Nucleo.Utilidades.Diccionario;
using Renrotix.Presentacion.ModeloVista;
using Renrotix.ServicioWeb;
using Xunit;

namespace PriviZo.Pruebas
{
    /// <summary>Reglas del framework que no necesitan el teléfono.</summary>
    public class FrameworkReglasPruebas
    {
        [Fact]
        public void Traductor_UnaClavePorCultura_LaClaveQueFaltaSaleTalCual_YSustituyeParametros()
        {
            // Ajustes.Cultura is static and is left as ca-ES when this test ends, so any later
            // test that depends on the language must set it itself.
            Ajustes.Cultura = new CultureInfo("es-ES");
            Assert.Equal("Usuario", Traductor.Traducir("login.usuario"));
            Assert.Equal("¿Desea reservar el puesto P-1?", Traductor.Traducir("reserva.preguntaAltaReserva", "P-1"));
            // A key with no translation comes back unchanged instead of failing.
            Assert.Equal("no.existe", Traductor.Traducir("no.existe"));
            Ajustes.Cultura = new CultureInfo("en-US");
            Assert.Equal("User", Traductor.Traducir("login.usuario"));
            Ajustes.Cultura = new CultureInfo("ca-ES");
            // Same lookup as Traductor.Traducir, called as an extension method on the key.
            Assert.Equal("Usuari", "login.usuario".Traducir());
        }

        [Fact]
        public void FormatearUrlAplicacion_UrlCompleta_DominioPunto_ComONombreEnLaNube()
        {
            Assert.Equal("http://127.0.0.1:5080", ModeloSesion.FormatearUrlAplicacion(" http://127.0.0.1:5080 "));
            Assert.Equal("https://miempresa.com", ModeloSesion.FormatearUrlAplicacion("miempresa.com"));
            Assert.Equal("https://nube.servidor.example/miempresa", ModeloSesion.FormatearUrlAplicacion("mi empresa"));
            // Blank input gives null rather than a URL.
            Assert.Null(ModeloSesion.FormatearUrlAplicacion(" "));
        }

        /// <summary>
        /// Minimal DTO so the converter can be tested on a nullable TimeSpan under the JSON name
        /// "hora".
        /// </summary>
        private class HoraPrueba
        {
            [JsonProperty("hora")]
            public TimeSpan? Hora { get; set; }
        }

        [Fact]
        public void TimespanConverter_EscribeYLeeComoFechaHora_YLoQueNoEsFechaEsNulo()
        {
            JsonConverter[] conversores = { UtilidadesJson.TimeSpanToDateJsonConverter };
            string json = JsonConvert.SerializeObject(new HoraPrueba { Hora = new TimeSpan(8, 30, 0) }, conversores);
            // The time is written as a full date-time on day 01/01/0001, so 8:30 becomes
            // "01/01/0001 08:30:00".
            Assert.Equal("{\"hora\":\"01/01/0001 08:30:00\"}", json);
            Assert.Equal(new TimeSpan(8, 30, 0), JsonConvert.DeserializeObject<HoraPrueba>(json, conversores).Hora);
            // A bare time that is not in the date-time format is read as null, not rejected.
            Assert.Null(JsonConvert.DeserializeObject<HoraPrueba>("{\"hora\":\"8:30\"}", conversores).Hora);
            Assert.Equal("{\"hora\":null}", JsonConvert.SerializeObject(new HoraPrueba(), conversores));
        }
    }

    /// <summary>Reglas del producto que no necesitan el teléfono.</summary>
    public class ProductoReglasPruebas
    {
        /// <summary>
        /// Rate of 3.5 EUR per hour, which the cost cases below multiply by the duration.
        /// </summary>
        private static readonly PuestoTrabajo Puesto = new PuestoTrabajo { Id = 1, Nombre = "P-1", CosteReserva = 3.5, CosteReservaDivisa = "EUR" };

        [Fact]
        public void ReservaPuestoTrabajo_TiempoYCoste_NulosSinFechasTarifaOConFechasAlReves()
        {
            DateTime dia = new DateTime(2026, 12, 15);
            var reserva = new ReservaPuestoTrabajo(Puesto, dia.AddHours(9), dia.AddHours(11.5));
            Assert.Equal(TimeSpan.FromHours(2.5), reserva.TiempoTotal);
            // 9:00 to 11:30 is 2.5 h, and 2.5 × 3.5 = 8.75.
            Assert.Equal(8.75, reserva.CosteReservaCalculado);

            // An end before the start gives a null duration, not a negative one.
            Assert.Null(new ReservaPuestoTrabajo(Puesto, dia.AddHours(11), dia.AddHours(9)).TiempoTotal);
            Assert.Null(new ReservaPuestoTrabajo(Puesto, null, dia).CosteReservaCalculado);
            // A PuestoTrabajo with no rate gives a null cost even when the dates are valid.
            Assert.Null(new ReservaPuestoTrabajo(new PuestoTrabajo(), dia.AddHours(9), dia.AddHours(11)).CosteReservaCalculado);
        }

        [Fact]
        public void CalcularPrecioReservaPorHoras_TarifaPorHoras_NuloSinPuestoOTarifa_NegativoAlReves()
        {
            var modelo = new ModeloPuestoTrabajo();
            // 8:00 to 12:00 is 4 h, and 4 × 3.5 = 14.
            Assert.Equal(14.0, modelo.CalcularPrecioReservaPorHoras(Puesto, new TimeSpan(8, 0, 0), new TimeSpan(12, 0, 0)));
            // Unlike ReservaPuestoTrabajo, reversed times here give a negative price (−14) rather
            // than null.
            Assert.Equal(-14.0, modelo.CalcularPrecioReservaPorHoras(Puesto, new TimeSpan(12, 0, 0), new TimeSpan(8, 0, 0)));
            Assert.Null(modelo.CalcularPrecioReservaPorHoras(null, new TimeSpan(8, 0, 0), new TimeSpan(12, 0, 0)));
            Assert.Null(modelo.CalcularPrecioReservaPorHoras(new PuestoTrabajo(), new TimeSpan(8, 0, 0), new TimeSpan(12, 0, 0)));
        }

        [Fact]
        public void Conversores_ImporteYSimboloDeLaDivisa()
        {
            Assert.Equal(3.5, new MonedaConverter().Convert(3.5, typeof(string), null, CultureInfo.InvariantCulture));
            Assert.Null(new MonedaConverter().Convert(null, typeof(string), null, CultureInfo.InvariantCulture));
            Assert.Equal("€", new DivisaConverter().Convert("EUR", typeof(string), null, CultureInfo.InvariantCulture));
            // An unknown currency code is passed through unchanged as its own symbol.
            Assert.Equal("XYZ", new DivisaConverter().Convert("XYZ", typeof(string), null, CultureInfo.InvariantCulture));
            Assert.Null(new DivisaConverter().Convert(null, typeof(string), null, CultureInfo.InvariantCulture));
        }
    }

    /// <summary>Reglas y caminos de error en los que se apoyan los trabajos, con la app arrancada en el teléfono.</summary>
    public class AppReglasPruebas : Entorno
    {
        /// <summary>
        /// Empty subclass that gives a ServicioWebBase instance whose call method the test can use
        /// directly.
        /// </summary>
        private class ServicioPrueba : ServicioWebBase
        {
        }

        [Fact]
        public async Task ServicioWebBase_PaginaNoEncontrada_ConexionRechazada_YCodigoDelServidor()
        {
            IniciarSesion();
            var servicio = new ServicioPrueba();

            var noEncontrada = await Assert.ThrowsAsync<WebServiceException>(() => servicio.EjecutarLlamadaWebService<string>(Url + "/no/existe", RestSharp.Method.GET));
            // A 404 from the server is reported as error code −22.
            Assert.Equal(-22, noEncontrada.ErrorCode);
            var rechazada = await Assert.ThrowsAsync<WebServiceException>(() => servicio.EjecutarLlamadaWebService<string>("http://127.0.0.1:9/appRest", RestSharp.Method.GET));
            Assert.Equal(-21, rechazada.ErrorCode);
            var delServidor = await Assert.ThrowsAsync<ServerException>(() => servicio.EjecutarLlamadaWebService<string>(Url + "/appRest/genericos/constante/NO_EXISTE", RestSharp.Method.GET));
            // An error the server reports in its JSON body becomes a ServerException carrying the
            // server's code and message.
            Assert.Equal(4, delServidor.ErrorCode);
            Assert.Equal("Constante NO_EXISTE no encontrada", delServidor.Message);
        }

        [Fact]
        public async Task ModeloSesion_RechazaLaSesionSinFechaSinTokenOConTokenNoValido()
        {
            Arrancar();
            object sesion = null;
            // A second server whose login endpoint returns whatever `sesion` holds when the
            // request arrives, so the loop can change the reply without restarting it.
            WebApplication servidor = Entorno.CrearServidor();
            servidor.Urls.Add("http://127.0.0.1:0");
            servidor.MapGet("/appRest/genericos/login", () => Results.Json(new { objeto = sesion, codigoError = 0 }));
            await servidor.StartAsync();
            try
            {
                // Three faulty replies: a valid token but no connection date, a date but no token,
                // and a date with an unreadable token.
                foreach (object respuesta in new object[]
                {
                    new { nombrePersona = "Ana", idsEncriptadas = TokenDelServidor("ana", "ana123") },
                    new { nombrePersona = "Ana", fechaConexion = "15/12/2026 08:00:00" },
                    new { nombrePersona = "Ana", fechaConexion = "15/12/2026 08:00:00", idsEncriptadas = "no es un token" },
                })
                {
                    sesion = respuesta;
                    Assert.False(await new ModeloSesion().IniciarSesion("ana", "ana123", servidor.Urls.First()));
                    // A rejected login must leave no token or server URL stored.
                    Assert.Null(Ajustes.TokenSesion);
                    Assert.Null(Ajustes.UrlServidor);
                }
                // An empty command only reads the current screen, which collects the toasts from
                // all three attempts.
                string pantalla = Orden("");
                Assert.Contains("[Toast] Error al obtener los datos de sesión\n[Toast] Error al obtener los datos de sesión\n", pantalla);
                Assert.Contains("[Toast] Error al guardar los datos de sesión\n", pantalla);
            }
            finally
            {
                // Runs even if an assertion fails, so the extra server does not stay listening.
                await servidor.StopAsync();
            }
        }

        [Fact]
        public void Login_CamposVaciosYPolitica_UnaAlertaCadaUno_EnEseOrden()
        {
            Arrancar();
            // The view model is built on the UI thread through EnHiloUI.
            var login = Telefono.EnHiloUI(() => new LoginModeloVista());
            // Runs the login command, captures the resulting alert, and taps button 1 to close it,
            // so each call sees only its own alert.
            string Entrar()
            {
                Telefono.EnHiloUI(() => { login.CommandLogin.Execute(null); return true; });
                string alerta = Orden("");
                Orden("tocar 1");
                return alerta;
            }

            // The fields are filled one at a time, so each call exposes the next check: user,
            // password, server, then the privacy policy, which is never accepted.
            Assert.Contains("Es obligatorio rellenar el campo usuario", Entrar());
            login.Usuario = "ana";
            Assert.Contains("Es obligatorio rellenar el campo contraseña", Entrar());
            login.Password = "ana123";
            Assert.Contains("Es obligatorio rellenar el campo servidor", Entrar());
            login.Servidor = Url;
            Assert.Contains("es necesario aceptar la Política de Privacidad", Entrar());
        }

        [Fact]
        public async Task ArbolDeEspacios_PrimerNivel_PadreQueFalta_YNivelesInferiores()
        {
            IniciarSesion();
            var arbol = await new ModeloEspacio().ObtenerEspacioConReservasDisponibles();

            // Expects "Sala Sur" at the top level next to the buildings, in this order.
            Assert.Equal(new[] { "Edificio Central", "Edificio Norte", "Sala Sur" }, arbol.Select(e => e.Nombre));
            Espacio central = arbol[0];
            Assert.Equal(new[] { "Planta 1", "Planta 2" }, central.EspaciosHijos.Select(e => e.Nombre));
            Assert.Equal(new[] { "Sala 1A", "Sala 1B" }, central.EspaciosHijos[0].EspaciosHijos.Select(e => e.Nombre));
            // Planta 2 and Sala Sur have no children.
            Assert.False(central.EspaciosHijos[1].TieneHijos);
            Assert.False(arbol[2].TieneHijos);
        }

        [Fact]
        public void MisReservas_AgrupadasPorDia_YUnGrupoVacioDesaparece()
        {
            DateTime manana = DateTime.Today.AddDays(1), pasado = DateTime.Today.AddDays(2);
            // The reservations are made out of date order (tomorrow, the day after, tomorrow), so
            // the screen has to sort and group them itself.
            ReservarEnServidor("ana", "ana123", 1001, manana);
            ReservarEnServidor("ana", "ana123", 1004, pasado);
            ReservarEnServidor("ana", "ana123", 1002, manana);
            IniciarSesion();
            var es = new CultureInfo("es-ES");
            // Day headers use the Spanish short weekday, day and month between the ── marks,
            // matching the app's screen.
            string cabeceraManana = "── " + manana.ToString("ddd d MMMM", es) + " ──", cabeceraPasado = "── " + pasado.ToString("ddd d MMMM", es) + " ──";

            string pantalla = Tocar(Orden("menu"), "Mis reservas");
            int posicionManana = pantalla.IndexOf(cabeceraManana), posicionPasado = pantalla.IndexOf(cabeceraPasado);
            // Checks the order by text position: tomorrow's header, 1A-01, 1A-02, then the
            // day-after header and P2-01.
            Assert.True(posicionManana >= 0 && posicionManana < pantalla.IndexOf("Puesto 1A-01") && pantalla.IndexOf("Puesto 1A-01") < pantalla.IndexOf("Puesto 1A-02")
                && pantalla.IndexOf("Puesto 1A-02") < posicionPasado && posicionPasado < pantalla.IndexOf("Puesto P2-01"), pantalla);

            // Taps the first cross icon, then confirms with Aceptar, which cancels the topmost
            // reservation.
            pantalla = Tocar(Tocar(pantalla, "icono_cruz"), "Aceptar");
            Assert.Contains(cabeceraManana, pantalla);
            Assert.DoesNotContain("Puesto 1A-01", pantalla);
            pantalla = Tocar(Tocar(pantalla, "icono_cruz"), "Aceptar");
            // After the second cancellation tomorrow has no reservations left, so its header is
            // removed.
            Assert.DoesNotContain(cabeceraManana, pantalla);
            Assert.Contains(cabeceraPasado, pantalla);
            pantalla = Tocar(Tocar(pantalla, "icono_cruz"), "Aceptar");
            Assert.DoesNotContain(cabeceraPasado, pantalla);
            // Once every reservation is cancelled, the list shows its empty-state message.
            Assert.Contains("No hay elementos para mostrar", pantalla);
        }
    }
}
