// Sustituto del servidor REST de Renrotix al que habla la app, que aquí no se puede tener: atiende las
// llamadas de las clases ServicioWeb de los dos proyectos, con los datos semilla de datos.json y su
// estado (reservas hechas y canceladas) en memoria mientras se ejecuta.
// Arranque: dotnet run --project stubs/ServidorRenrotix -- --urls http://127.0.0.1:5080
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Renrotix.Nucleo.Utilidades;

var app = WebApplication.CreateBuilder(args).Build();
var servidor = new ServidorRenrotix.Servidor(Path.Combine(AppContext.BaseDirectory, "datos.json"));
servidor.Mapear(app);
app.Run();

namespace ServidorRenrotix
{
    public record Usuario(long Id, string NombreUsuario, string Pwd, string Nombre, long IdEspacioBase);
    public record Espacio(long Id, long? IdPadre, string Nombre, long? IdImagen, bool Flexible);
    public record Puesto(long Id, string Nombre, long IdEspacio, double? Coste, string Divisa, TimeSpan HoraMinima, TimeSpan HoraMaxima);
    public record Reserva(long Id, long IdUsuario, long IdPuesto, DateTime Inicio, DateTime Fin, double? Coste, string Divisa);

    public class Servidor
    {
        private const string FORMATO_FECHA_HORA = "dd/MM/yyyy HH:mm:ss";
        private const string FORMATO_FECHA = "dd/MM/yyyy";
        private const int ERROR_SESION = 1, ERROR_RESERVA = 2, ERROR_PARAMETROS = 3, NO_ENCONTRADO = 4;
        private static readonly CultureInfo Invariante = CultureInfo.InvariantCulture;

        private readonly List<Usuario> usuarios;
        private readonly List<Espacio> espacios;
        private readonly List<Puesto> puestos;
        private readonly List<Reserva> reservas;
        private readonly Dictionary<string, string> documentos;
        private readonly Dictionary<string, string> constantes;
        private readonly Dictionary<string, Dictionary<string, string>> traducciones;

        public Servidor(string ficheroDatos)
        {
            JsonElement raiz = JsonDocument.Parse(File.ReadAllText(ficheroDatos)).RootElement;
            usuarios = Lista(raiz, "usuarios", e => new Usuario(e.GetProperty("id").GetInt64(), Texto(e, "usuario"), Texto(e, "pwd"), Texto(e, "nombre"), e.GetProperty("idEspacioBase").GetInt64()));
            espacios = Lista(raiz, "espacios", e => new Espacio(e.GetProperty("id").GetInt64(), Numero(e, "idPadre"), Texto(e, "nombre"), Numero(e, "idImagen"),
                !e.TryGetProperty("flexible", out JsonElement flexible) || flexible.GetBoolean()));
            puestos = Lista(raiz, "puestos", e => new Puesto(e.GetProperty("id").GetInt64(), Texto(e, "nombre"), e.GetProperty("idEspacio").GetInt64(),
                e.GetProperty("coste").ValueKind == JsonValueKind.Null ? null : e.GetProperty("coste").GetDouble(), Texto(e, "divisa"),
                TimeSpan.Parse(Texto(e, "horaMinima"), Invariante), TimeSpan.Parse(Texto(e, "horaMaxima"), Invariante)));
            reservas = Lista(raiz, "reservas", e =>
            {
                Puesto puesto = puestos.Single(p => p.Id == e.GetProperty("idPuesto").GetInt64());
                return NuevaReserva(e.GetProperty("id").GetInt64(), e.GetProperty("idUsuario").GetInt64(), puesto, Fecha(Texto(e, "inicio")).Value, Fecha(Texto(e, "fin")).Value);
            });
            documentos = raiz.GetProperty("documentos").Deserialize<Dictionary<string, string>>();
            constantes = raiz.GetProperty("constantes").Deserialize<Dictionary<string, string>>();
            traducciones = raiz.GetProperty("traducciones").Deserialize<Dictionary<string, Dictionary<string, string>>>();
        }

        public void Mapear(WebApplication app)
        {
            app.MapGet("/error", () => Results.Text("Página no encontrada"));
            app.MapFallback((HttpContext c) => Results.Redirect("/error?errornumber=404"));

            app.MapGet("/appRest/genericos/login", (HttpRequest peticion) => Login(peticion));

            MapearConSesion("/appRest/genericos/constante/{nombre}", (u, p, _) => Constante((string)p.RouteValues["nombre"]));
            MapearConSesion("/appRest/genericos/constante/{nombre}/traduccion", (u, p, _) =>
                Traduccion((string)p.RouteValues["nombre"], p.Headers["IdiomaApp"].ToString()));
            MapearConSesion("/appRest/genericos/documento/descarga/{id}", (u, p, _) =>
                documentos.TryGetValue((string)p.RouteValues["id"], out string doc) ? Ok(doc) : Error(NO_ENCONTRADO, "Documento no encontrado"));
            MapearConSesion("/appRest/genericos/espacio", (u, p, _) => Ok(ListaEspacios(p.Query["FLEXIBLE"] == "S")));
            MapearConSesion("/appRest/appPt/usuario/espacioBase", (u, p, _) => Ok(EspacioBase(u)));
            MapearConSesion("/appRest/appPt/pt", (u, p, _) => PuestosDisponibles(p.Query["ID_ESPACIO"], p.Query["FECHA"]));
            MapearConSesion("/appRest/appPt/pt/reserva/usuario", (u, p, _) =>
                ReservasUsuario(u, p.Query["FECHA_RESERVA_DESDE"], p.Query["FECHA_RESERVA_HASTA"]));
            MapearConSesion("/appRest/appPt/pt/reserva", (u, p, cuerpo) => AltaReserva(u, JsonDocument.Parse(cuerpo).RootElement), post: true);
            MapearConSesion("/appRest/appPt/pt/reserva/{id}", (u, p, _) => CancelarReserva(u, (string)p.RouteValues["id"]), post: true);

            void MapearConSesion(string ruta, Func<Usuario, HttpRequest, string, IResult> atender, bool post = false)
            {
                Delegate manejador = async (HttpRequest peticion) =>
                {
                    string cuerpo = await new StreamReader(peticion.Body).ReadToEndAsync();
                    Usuario usuario = UsuarioSesion(peticion.Headers.Authorization.ToString());
                    if (usuario == null)
                        return Error(ERROR_SESION, "Sesión no válida. Vuelva a iniciar sesión.");
                    lock (reservas)
                        return atender(usuario, peticion, cuerpo);
                };
                if (post)
                    app.MapPost(ruta, manejador);
                else
                    app.MapGet(ruta, manejador);
            }
        }

        #region Sesión
        private IResult Login(HttpRequest peticion)
        {
            string[] credenciales = Credenciales(peticion.Headers.Authorization.ToString());
            if (string.IsNullOrWhiteSpace(peticion.Query["NOMBRE_MODULO"]))
                return Error(ERROR_PARAMETROS, "Módulo no informado");

            Usuario usuario = usuarios.FirstOrDefault(u => credenciales != null && u.NombreUsuario == credenciales[0] && u.Pwd == credenciales[1]);
            if (usuario == null)
                return Error(ERROR_SESION, "Usuario o contraseña incorrectos");

            string token = Encriptador.Encriptar($"{Guid.NewGuid():N} {usuario.Id} {Guid.NewGuid():N} {peticion.Query["APP_VERSION"]}");
            return Ok(new
            {
                nombrePersona = usuario.Nombre,
                fechaConexion = DateTime.Now.ToString(FORMATO_FECHA_HORA, Invariante),
                idsEncriptadas = token,
                acciones = new string[0],
                reglas = new string[0],
                versionRenrotix = "1.0"
            });
        }

        private static string[] Credenciales(string cabecera)
        {
            if (!cabecera.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
                return null;
            string[] partes = Encoding.UTF8.GetString(Convert.FromBase64String(cabecera.Substring(6).Trim())).Split(':', 2);
            return partes.Length == 2 ? partes : null;
        }

        /// <summary>El usuario del token de la cabecera (el token cifrado, en Base64), o null si no es válido.</summary>
        private Usuario UsuarioSesion(string cabecera)
        {
            try
            {
                string token = Encoding.UTF8.GetString(Convert.FromBase64String(cabecera));
                if (!Encriptador.Desencriptar(token, out string ids))
                    return null;
                return usuarios.FirstOrDefault(u => u.Id.ToString(Invariante) == ids.Split(' ')[1]);
            }
            catch (FormatException)
            {
                return null;
            }
        }
        #endregion

        #region Constantes
        private IResult Constante(string nombre)
        {
            return constantes.TryGetValue(nombre, out string valor) ? Ok(valor) : Error(NO_ENCONTRADO, $"Constante {nombre} no encontrada");
        }

        private IResult Traduccion(string nombre, string idioma)
        {
            if (!traducciones.TryGetValue(nombre, out Dictionary<string, string> textos))
                return Error(NO_ENCONTRADO, $"Constante {nombre} no encontrada");
            return Ok(textos.TryGetValue(idioma ?? "", out string texto) ? texto : textos["es"]);
        }
        #endregion

        #region Espacios y puestos
        private IEnumerable<long> EspacioYDescendientes(long idEspacio)
        {
            return new[] { idEspacio }.Concat(espacios.Where(e => e.IdPadre == idEspacio).SelectMany(e => EspacioYDescendientes(e.Id)));
        }

        private Espacio Edificio(Espacio espacio)
        {
            Espacio padre = espacios.FirstOrDefault(e => e.Id == espacio.IdPadre);
            return padre == null ? espacio : Edificio(padre);
        }

        private IEnumerable<Puesto> PuestosLibres(long idEspacio, DateTime dia)
        {
            List<long> idsEspacios = EspacioYDescendientes(idEspacio).ToList();
            return puestos.Where(p => idsEspacios.Contains(p.IdEspacio) && !reservas.Any(r => r.IdPuesto == p.Id && r.Inicio.Date == dia.Date));
        }

        /// <summary>La lista plana de espacios (solo los de uso flexible si se piden así), cada uno con su padre.</summary>
        private object ListaEspacios(bool soloFlexibles)
        {
            return espacios.Where(e => e.Flexible || !soloFlexibles).Select(e => new
            {
                idEspacio = e.Id,
                idEspacioPadre = e.IdPadre,
                nombreEspacio = e.Nombre,
                idImagenPlano = e.IdImagen,
                tienePTsDisponibles = PuestosLibres(e.Id, DateTime.Today).Any()
            }).ToList();
        }

        private object EspacioBase(Usuario usuario)
        {
            Espacio espacio = espacios.Single(e => e.Id == usuario.IdEspacioBase);
            Espacio edificio = Edificio(espacio);
            return new Dictionary<string, string>
            {
                ["idEspacio"] = espacio.Id.ToString(Invariante),
                ["nombreEspacio"] = espacio.Nombre,
                ["idImagenPlano"] = espacio.IdImagen?.ToString(Invariante),
                ["idEdificio"] = edificio.Id.ToString(Invariante),
                ["nombreEdificio"] = edificio.Nombre
            };
        }

        private IResult PuestosDisponibles(string idEspacio, string fecha)
        {
            if (!long.TryParse(idEspacio, out long id) || !DateTime.TryParseExact(fecha, FORMATO_FECHA, Invariante, DateTimeStyles.None, out DateTime dia))
                return Error(ERROR_PARAMETROS, "Espacio o fecha no válidos");
            return Ok(PuestosLibres(id, dia).Select(p => new
            {
                idPuesto = p.Id,
                nombrePuesto = p.Nombre,
                idEspacio = p.IdEspacio,
                nombreEspacio = espacios.Single(e => e.Id == p.IdEspacio).Nombre,
                costeReserva = p.Coste,
                costeReservaDivisa = p.Divisa,
                horaMinimaReserva = Hora(p.HoraMinima),
                horaMaximaReserva = Hora(p.HoraMaxima)
            }).ToList());
        }
        #endregion

        #region Reservas
        private IResult ReservasUsuario(Usuario usuario, string desde, string hasta)
        {
            DateTime? momentoDesde = Momento(desde), momentoHasta = Momento(hasta);
            IEnumerable<Reserva> lista = reservas.Where(r => r.IdUsuario == usuario.Id
                && (momentoDesde == null || r.Fin >= momentoDesde) && (momentoHasta == null || r.Fin < momentoHasta));
            lista = momentoDesde != null ? lista.OrderBy(r => r.Inicio) : lista.OrderByDescending(r => r.Inicio);
            return Ok(lista.Select(r =>
            {
                Puesto puesto = puestos.Single(p => p.Id == r.IdPuesto);
                return new
                {
                    idReserva = r.Id,
                    fechaInicio = r.Inicio.ToString(FORMATO_FECHA_HORA, Invariante),
                    fechaFin = r.Fin.ToString(FORMATO_FECHA_HORA, Invariante),
                    idPuesto = puesto.Id,
                    nombrePuesto = puesto.Nombre,
                    idEspacio = puesto.IdEspacio,
                    nombreEspacio = espacios.Single(e => e.Id == puesto.IdEspacio).Nombre,
                    costeReserva = puesto.Coste,
                    costeReservaDivisa = puesto.Divisa,
                    coste = r.Coste,
                    costeDivisa = r.Divisa,
                    cancelable = r.Inicio > DateTime.Now
                };
            }).ToList());
        }

        private IResult AltaReserva(Usuario usuario, JsonElement cuerpo)
        {
            Puesto puesto = cuerpo.TryGetProperty("idPuesto", out JsonElement idPuesto) && idPuesto.ValueKind == JsonValueKind.Number
                ? puestos.FirstOrDefault(p => p.Id == idPuesto.GetInt64()) : null;
            if (puesto == null)
                return Error(ERROR_RESERVA, "Puesto de trabajo no encontrado");

            DateTime? inicio = Fecha(Texto(cuerpo, "fechaInicio")), fin = Fecha(Texto(cuerpo, "fechaFin"));
            if (inicio == null || fin == null || fin <= inicio)
                return Error(ERROR_RESERVA, "Las horas de la reserva no son válidas");

            int diasAntelacion = int.Parse(constantes["APP_PT.DIAS_ANTELACION_RESERVAS"], Invariante);
            if (inicio.Value.Date < DateTime.Today || inicio.Value.Date > DateTime.Today.AddDays(diasAntelacion))
                return Error(ERROR_RESERVA, $"Solo se puede reservar desde hoy hasta dentro de {diasAntelacion} días");

            if (!PuestosLibres(puesto.IdEspacio, inicio.Value).Contains(puesto))
                return Error(ERROR_RESERVA, $"El puesto {puesto.Nombre} ya está reservado ese día");

            reservas.Add(NuevaReserva(reservas.Select(r => r.Id).DefaultIfEmpty().Max() + 1, usuario.Id, puesto, inicio.Value, fin.Value));
            return Ok(true);
        }

        private IResult CancelarReserva(Usuario usuario, string id)
        {
            Reserva reserva = reservas.FirstOrDefault(r => r.Id.ToString(Invariante) == id && r.IdUsuario == usuario.Id);
            if (reserva == null)
                return Error(ERROR_RESERVA, "Reserva no encontrada");
            if (reserva.Inicio <= DateTime.Now)
                return Error(ERROR_RESERVA, "La reserva ya ha empezado y no se puede cancelar");

            reservas.Remove(reserva);
            return Ok(true);
        }

        /// <summary>El coste es el de las horas reservadas a la tarifa del puesto.</summary>
        private static Reserva NuevaReserva(long id, long idUsuario, Puesto puesto, DateTime inicio, DateTime fin)
        {
            return new Reserva(id, idUsuario, puesto.Id, inicio, fin, (fin - inicio).TotalHours * puesto.Coste, puesto.Divisa);
        }
        #endregion

        #region Utilidades
        private static IResult Ok(object objeto) => Results.Json(new { objeto, codigoError = 0 });

        private static IResult Error(int codigo, string mensaje) => Results.Json(new { codigoError = codigo, mensajeError = mensaje });

        private static string Hora(TimeSpan hora) => DateTime.MinValue.Date.Add(hora).ToString(FORMATO_FECHA_HORA, Invariante);

        private static DateTime? Fecha(string texto) =>
            DateTime.TryParseExact(texto, FORMATO_FECHA_HORA, Invariante, DateTimeStyles.None, out DateTime fecha) ? fecha : null;

        /// <summary>SYSDATE es el momento actual; sin valor, ninguno.</summary>
        private static DateTime? Momento(string texto) => string.IsNullOrEmpty(texto) ? null : texto == "SYSDATE" ? DateTime.Now : Fecha(texto);

        private static string Texto(JsonElement e, string nombre) =>
            e.TryGetProperty(nombre, out JsonElement valor) && valor.ValueKind == JsonValueKind.String ? valor.GetString() : null;

        private static long? Numero(JsonElement e, string nombre) =>
            e.GetProperty(nombre).ValueKind == JsonValueKind.Number ? e.GetProperty(nombre).GetInt64() : null;

        private static List<T> Lista<T>(JsonElement raiz, string nombre, Func<JsonElement, T> crear) =>
            raiz.GetProperty(nombre).EnumerateArray().Select(crear).ToList();
        #endregion
    }
}
