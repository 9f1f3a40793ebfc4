using System.Collections.Generic;
using Newtonsoft.Json;

namespace PriviZo.Nucleo.Modelo
{
    /// <summary>
    /// Espacio de la oficina (edificio, planta, sala...). El servidor los envía en una lista plana,
    /// cada uno con su padre; EspaciosHijos lo rellena ModeloEspacio al montar el árbol.
    /// </summary>
    public class Espacio
    {
        [JsonProperty(PropertyName = "idEspacio")]
        public long? Id { get; set; }

        [JsonProperty(PropertyName = "idEspacioPadre")]
        public long? IdPadre { get; set; }

        [JsonProperty(PropertyName = "nombreEspacio")]
        public string Nombre { get; set; }

        [JsonProperty(PropertyName = "idImagenPlano")]
        public long? IdImagen { get; set; }

        [JsonProperty(PropertyName = "tienePTsDisponibles")]
        public bool TienePTsDisponibles { get; set; }

        [JsonIgnore]
        public List<Espacio> EspaciosHijos { get; set; }

        [JsonIgnore]
        public bool TieneHijos => EspaciosHijos != null && EspaciosHijos.Count > 0;
    }
}
