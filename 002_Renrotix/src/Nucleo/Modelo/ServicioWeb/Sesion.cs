/*
 * JSON model of a login session: person name, connection date, encrypted id token, allowed actions
 * and rules. ModeloSesion needs FechaConexion and TokenSesion to be non-blank before storing it.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Renrotix.Nucleo.Modelo.ServicioWeb
{
    public class Sesion
	{
		[JsonProperty(PropertyName = "nombrePersona")]
		public string NombrePersona { get; set; }

		[JsonProperty(PropertyName = "fechaConexion")]
		public string FechaConexion { get; set; }

		/// <summary>
		/// Read from the key idsEncriptadas; ModeloSesion decrypts this into space-separated ids.
		/// </summary>
		[JsonProperty(PropertyName = "idsEncriptadas")]
		public string TokenSesion { get; set; }

		[JsonProperty(PropertyName = "acciones")]
		public List<string> Acciones { get; set; }

		[JsonProperty(PropertyName = "reglas")]
		public List<string> Reglas { get; set; }

		[JsonProperty(PropertyName = "versionRenrotix")]
		public string VersionRenrotix { get; set; }
	}
}
