using System.Collections.Generic;

using Newtonsoft.Json;

namespace Renrotix.Nucleo.Modelo.ServicioWeb
{
    /// <summary>
    /// Lista de filtros para los requests del servicio web.
    /// </summary>
    public class ListaFiltros
    {
        /// <summary>
        /// Lista de filtros.
        /// </summary>
        [JsonProperty(PropertyName = "filtros")]
        public List<Filtro> Lista { get; set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        public ListaFiltros() { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="listaFiltros">Lista de filtros.</param>
        public ListaFiltros(List<Filtro> listaFiltros)
        {
            // The caller's list is stored, not copied, so later changes to it appear in the
            // serialized "filtros" array. The parameterless constructor leaves Lista null.
            Lista = listaFiltros;
        }
    }
}
