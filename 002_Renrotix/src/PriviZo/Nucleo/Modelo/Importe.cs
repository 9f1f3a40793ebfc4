/*
 * Holds an amount as an optional number plus an ISO currency code, mapped to the JSON keys valor
 * and codigoISO. Converting to double turns a null Importe or a null Valor into 0, so TieneValor
 * is how to tell an absent amount from a real zero.
 */
using System;
using Newtonsoft.Json;

namespace PriviZo.Nucleo.Modelo
{
    public class Importe
    {
        /// <summary>
        ///  Valor numerico del importe
        /// </summary>
        [JsonProperty(PropertyName = "valor")]
        public double? Valor { get; set; }

        /// <summary>
        /// Codigo ISO de la moneda de este importe
        /// </summary>
        [JsonProperty(PropertyName = "codigoISO")]
        public string CodigoISO { get; set; }

        public Importe()
        {
            
        }

        public Importe(double valor, string codigoISO)
        {
            this.Valor = valor;
            this.CodigoISO = codigoISO;
        }


        public static Boolean TieneValor(Importe importe)
        {
            return importe != null && importe.Valor.HasValue;
        }

        public static implicit operator double(Importe importe)
        {
            // Example: an Importe with Valor null and one with Valor 0 both convert to 0.
            return importe == null || !importe.Valor.HasValue ? 0 : importe.Valor.Value;
        }
    }
}
