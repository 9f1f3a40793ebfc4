/*
 * Handles login, logout and session helpers backed by the settings store Ajustes. IniciarSesion
 * checks the three screen fields, normalizes the server address and calls ServicioWebSesion.Login
 * with device and culture data. It then requires a connection date and token before handing the
 * Sesion to GuardarDatosSesion. GuardarDatosSesion writes the token and the ids derived from it as
 * one unit, restoring the earlier values if any step throws. The token helpers decrypt the token
 * with Encriptador and pick space-separated fields by position.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Renrotix.Nucleo.Modelo.ServicioWeb;
using Renrotix.Nucleo.Utilidades.Diccionario;
using Renrotix.Nucleo.Utilidades;
using Renrotix.ServicioWeb;
using Renrotix.Nucleo;

namespace Renrotix.Negocio.Modelo
{
	public class ModeloSesion
	{
		public ModeloSesion()
		{
		}

		#region Login y Sesión
		public async Task<bool> IniciarSesion(string usuarioPantalla, string pwdPantalla, string servidorPantalla)
		{
			if (!string.IsNullOrWhiteSpace(usuarioPantalla) && !string.IsNullOrWhiteSpace(pwdPantalla) && !string.IsNullOrWhiteSpace(servidorPantalla))
			{
				ServicioWebSesion servicioSesion = new ServicioWebSesion(usuarioPantalla, pwdPantalla);
				// The server text is normalized first, so input such as " acme " is sent as the
				// default cloud base address followed by "acme".
				Sesion sesion = await servicioSesion.Login(
					FormatearUrlAplicacion(servidorPantalla),
					"",
					Ajustes.NombreModulo,
					Ajustes.VersionApp,
					Ajustes.IdDispositivo,
					Ajustes.VersionDispositivo,
					Ajustes.FabricanteDispositivo,
					Ajustes.ModeloDispositivo,
					"",
					Ajustes.Cultura.Name,
					"",
					TimeZoneInfo.Local.ToString());
				// A null Sesion returns false without a toast here.
				if (sesion != null)
				{
					// Both the connection date and the token are required; a session with either
					// one blank is not stored.
					if (string.IsNullOrWhiteSpace(sesion.FechaConexion) || string.IsNullOrWhiteSpace(sesion.TokenSesion))
					{
						Log.e("ModeloSesion:IniciarSesion", "Falta información");
						UtilidadesDialogos.Toast(Traductor.Traducir("login.error.obtenerSesion"));
						return false;
					}
					return GuardarDatosSesion(usuarioPantalla, pwdPantalla, servidorPantalla, sesion);
				}
				else
					return false;
			}
			else
			{
				Log.e("ModeloSesion:IniciarSesion", "Falta información de pantalla");
				UtilidadesDialogos.Toast(Traductor.Traducir("login.error.obtenerSesion"));
				return false;
			}
		}

		public static bool GuardarDatosSesion(string usuarioPantalla, string pwdPantalla, string servidorPantalla, Sesion sesion)
		{
			// Snapshot of the current settings so the catch block can restore them. A failure
			// partway through, such as a decrypted token with fewer than two fields making
			// ObtenerIdUsuarioToken throw, would otherwise leave old and new values mixed.
			string tokenSesion = Ajustes.TokenSesion;
			string idUsuario = Ajustes.IdUsuario;
			string idSesion = Ajustes.IdSesion;
			string nombreUsuario = Ajustes.NombreUsuario;
			string identificadorServidor = Ajustes.IdentificadorServidor;
			string urlServidor = Ajustes.UrlServidor;
			string pwdUsuario = Ajustes.PwdUsuario;
			try
			{
				// The stored token is the Base64 of its UTF-8 bytes. The id helpers on the next
				// lines receive the raw token, not this encoded form.
				Ajustes.TokenSesion = Convert.ToBase64String(Encoding.UTF8.GetBytes(sesion.TokenSesion));
				Ajustes.IdUsuario = ObtenerIdUsuarioToken(sesion.TokenSesion);
				Ajustes.IdSesion = ObtenerIdSesionToken(sesion.TokenSesion);
				Ajustes.NombreUsuario = usuarioPantalla;
				// When the input contains the default cloud base address, that prefix is removed
				// and only the rest is stored as the identifier; any other input is stored as
				// typed.
				Ajustes.IdentificadorServidor = servidorPantalla.Contains("https://nube.servidor.example/") ? servidorPantalla.Replace("https://nube.servidor.example/", "") : servidorPantalla;
				Ajustes.UrlServidor = FormatearUrlAplicacion(servidorPantalla);
				// The password is kept only when RecordarPwd is set; otherwise an empty string
				// overwrites any previously remembered one.
				Ajustes.PwdUsuario = Ajustes.RecordarPwd ? pwdPantalla : "";
			}
			catch (Exception ex)
			{
				Ajustes.TokenSesion = tokenSesion;
				Ajustes.IdUsuario = idUsuario;
				Ajustes.IdSesion = idSesion;
				Ajustes.NombreUsuario = nombreUsuario;
				Ajustes.IdentificadorServidor = identificadorServidor;
				Ajustes.UrlServidor = urlServidor;
				Ajustes.PwdUsuario = pwdUsuario;
				Log.e("ModeloSesion:GuardarDatosSesion", "Ha ocurrido un error al guardar los datos de Sesión", ex);
				UtilidadesDialogos.Toast(Traductor.Traducir("login.error.guardarDatosSesion"));
				return false;
			}
			return true;
		}

		public bool CerrarSesion()
		{
			return BorrarDatosSesion();
		}

		public static bool BorrarDatosSesion()
		{
			try
			{
				// PwdUsuario is not cleared here, so a remembered password stays after logout.
				Ajustes.TokenSesion = null;
				Ajustes.IdUsuario = null;
				Ajustes.IdSesion = null;
				Ajustes.NombreUsuario = null;
				Ajustes.IdentificadorServidor = null;
				Ajustes.UrlServidor = null;
			}
			catch (Exception ex)
			{
				Log.e("ServicioWebSesion:BorrarDatosSesion", "Ha ocurrido un error al borrar los datos de Sesión", ex);
				UtilidadesDialogos.Toast(Traductor.Traducir("login.error.borrarDatosSesion"));
				return false;
			}
			return true;
		}

		public static string EliminarCaracteresNoTextoDeUrl(string s)
		{
			// Removes whitespace everywhere, not only at the ends: " my server\n" becomes
			// "myserver". A null argument throws.
			return Regex.Replace(s.Trim(), "\\r|\\n|\\t|\\s", "");
		}

		public static bool ContainsIgnoreCase(string s1, string s2)
		{
			// Case-insensitive by upper-casing both strings; a null for either argument throws.
			return s1.ToUpper().Contains(s2.ToUpper());
		}

		public string GetBasicAuth(string username, string password)
		{
			string base64String;
			base64String = String.Format("{0}:{1}", username, password);

			// For example, "user" and "pw" give "user:pw", which encodes to "dXNlcjpwdw==" and
			// returns "Basic dXNlcjpwdw==".
			base64String = Convert.ToBase64String(Encoding.UTF8.GetBytes(base64String));

			return string.Format("{0} {1}", "Basic", base64String);
		}
		#endregion

		#region métodos comprobación accesos a opciones
		public bool TieneAccion(Sesion sesion, string nombreAccion)
		{
			// A null list means no access. The match is exact and case-sensitive, and a null
			// sesion throws.
			return sesion.Acciones != null ? sesion.Acciones.Contains(nombreAccion) : false;
		}

		public bool TieneRegla(Sesion sesion, string nombreRegla)
		{
			return sesion.Reglas != null ? sesion.Reglas.Contains(nombreRegla) : false;
		}

		#endregion

		#region Métodos de ayuda para el login y la sesión
		public static string ObtenerIdSesionToken(string tokenSesion)
		{
			// The return value of Desencriptar is ignored and the out string is split on spaces. A
			// decrypted "a b c d" gives "a" here, and fewer fields than the index needs throws
			// IndexOutOfRangeException.
			Encriptador.Desencriptar(tokenSesion, out string idsSesion);
			return idsSesion.Split(' ')[0];
		}

		public static string ObtenerIdUsuarioToken(string tokenSesion)
		{
			Encriptador.Desencriptar(tokenSesion, out string idsSesion);
			return idsSesion.Split(' ')[1];
		}
		public static string ObtenerIdSesion2Token(string tokenSesion)
		{
			Encriptador.Desencriptar(tokenSesion, out string idsSesion);
			return idsSesion.Split(' ')[2];
		}
		public static string ObtenerVersionAppToken(string tokenSesion)
		{
			Encriptador.Desencriptar(tokenSesion, out string idsSesion);
			return idsSesion.Split(' ')[3];
		}

		public static string FormatearUrlAplicacion(string urlServidor)
		{
			if (!string.IsNullOrWhiteSpace(urlServidor))
			{
				string url;
				string urlLimpia = EliminarCaracteresNoTextoDeUrl(urlServidor);
				if (urlLimpia.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || urlLimpia.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
				{
					url = urlLimpia;
				}
				else if (!urlLimpia.StartsWith("http://", StringComparison.OrdinalIgnoreCase) && !urlLimpia.StartsWith("https://", StringComparison.OrdinalIgnoreCase) && ContainsIgnoreCase(urlLimpia, ".com"))
				{
					url = "https://" + urlLimpia;
				}
				else
				{
					url = "https://nube.servidor.example/" + urlLimpia;
				}
				return url;
			}
			else
				return null;
		}
		#endregion
	}
}
