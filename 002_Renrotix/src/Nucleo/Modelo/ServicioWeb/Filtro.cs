using Newtonsoft.Json;

namespace Renrotix.Nucleo.Modelo.ServicioWeb
{
    /// <summary>
    /// Filtro para los webmethods del servicio web.
    /// </summary>
    public class Filtro
    {
        /// <summary>
        /// Nombre del filtro.
        /// Ej:
        ///     {
        ///         "fechaFiltroInicio",
        ///         "fechaFiltroFin"
        ///     }
        /// </summary>
        [JsonProperty(PropertyName = "nombre")]
        public string Nombre { get; set; }

        /// <summary>
        /// Valor del filtro.
        /// Ej:
        ///     {
        ///         "2022/06/15",
        ///         "2022/07/15"
        ///     }
        /// </summary>
        [JsonProperty(PropertyName = "valor")]
        public string Valor { get; set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        public Filtro() { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="nombre">Nombre del filtro.</param>
        /// <param name="valor">Valor del filtro.</param>
        public Filtro(string nombre, string valor)
        {
            // Newtonsoft.Json serializes this as {"nombre": ..., "valor": ...}. Both are strings,
            // so the caller formats dates or numbers before passing them.
            Nombre = nombre;
            Valor = valor;
        }
    }
}
