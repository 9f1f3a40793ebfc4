/*
 * Generic JSON envelope for web service replies, read by Newtonsoft.Json from camelCase keys. It
 * holds the payload under objeto, an optional code and message, and optional paging counters. The
 * nullable ints stay null when their keys are missing.
 */
using Newtonsoft.Json;

namespace Renrotix.Nucleo.Modelo.ServicioWeb
{
	public class RespuestaWS<T>
	{
		[JsonProperty(PropertyName = "objeto")]
		public T Objeto { get; set; }

		[JsonProperty(PropertyName = "codigoError")]
		public int? CodigoRespuesta { get; set; }

		[JsonProperty(PropertyName = "mensajeError")]
		public string MensajeRespuesta { get; set; }

		[JsonProperty(PropertyName = "paginaActual")]
		public int? PaginaActual { get; set; }

		[JsonProperty(PropertyName = "totalPaginas")]
		public int? TotalPaginas { get; set; }

		[JsonProperty(PropertyName = "totalElementos")]
		public int? TotalElementos { get; set; }
	}
}
