using PriviZo.Nucleo.Modelo;
using PriviZo.ServiciosWeb;
using Renrotix.Nucleo.Utilidades;
using Renrotix.Nucleo.Utilidades.Diccionario;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;

namespace PriviZo.Negocio.Modelo
{
    public class ModeloEspacio
    {
        public ModeloEspacio()
        {
        }

        public async Task<List<Espacio>> ObtenerEspacioConReservasDisponibles()
        {
            ServicioWebEspacio servicioWebEspacio = new ServicioWebEspacio();
            List<Espacio> listaEspaciosAplanada = await servicioWebEspacio.GetEspaciosDisponiblesConPT();
            List<Espacio> listaEspacioEnArbol = ListaDeEspaciosEnArbol(listaEspaciosAplanada);
#if DEBUG
            if (listaEspaciosAplanada!=null)
                Log.i($"ObtenerEspacioConReservasDisponibles()", $"listaEspaciosAplanada.Count = {listaEspaciosAplanada.Count}");
            if (listaEspacioEnArbol!=null)
                Log.i($"ObtenerEspacioConReservasDisponibles()", $"listaEspacioEnArbol.Count = {listaEspacioEnArbol.Count}");
#endif
            return listaEspacioEnArbol;
        }


        private List<Espacio> ListaDeEspaciosEnArbol(List<Espacio> listaEspaciosAplanada)
        {
            List<Espacio> listaEspacioEnArbol = new List<Espacio>();

            if (listaEspaciosAplanada != null && listaEspaciosAplanada.Count > 0)
            {
                listaEspacioEnArbol =
                   listaEspaciosAplanada.FindAll(espacio =>
                   {
                       return espacio.IdPadre == null || (espacio.IdPadre.HasValue && !listaEspaciosAplanada.Select(e => e.Id).Contains(espacio.IdPadre));
                   }).ToList();


                foreach (Espacio espacio in listaEspacioEnArbol)
                {
                    RellenarHijosDeEspacio(espacio, listaEspaciosAplanada);
                }

            }

            return listaEspacioEnArbol;
        }


        private void RellenarHijosDeEspacio(Espacio e, List<Espacio> listaEspaciosAplanada)
        {
            if (e != null)
            {
                e.EspaciosHijos = listaEspaciosAplanada.FindAll(espacio =>
                        {
                            return e.Id.Equals(espacio.IdPadre);
                        });

                foreach (Espacio hijo in e.EspaciosHijos)
                {
                    RellenarHijosDeEspacio(hijo, listaEspaciosAplanada);
                }
            }
        }

        public async Task<(Espacio edificio, Espacio espacioBase)> ObtenerEspacioBaseUsuario()
        {
            ServicioWebEspacio servicioWebEspacio = new ServicioWebEspacio();

            Espacio espacioBase = null;
            Espacio edificio = null;

            Dictionary<string, string> dic = await servicioWebEspacio.GetEspacioBaseUsuario();

            if (dic != null)
            {
                dic.TryGetValue("idEspacio", out string strIdEspacio);
                dic.TryGetValue("nombreEspacio", out string strNombreEspacio);
                dic.TryGetValue("idImagenPlano", out string strIdImagenPlano);

                espacioBase = new Espacio()
                {
                    Id = UtilidadesFormateoDatos.ConvertirStringLong(strIdEspacio),
                    Nombre = strNombreEspacio,
                    IdImagen = UtilidadesFormateoDatos.ConvertirStringLong(strIdImagenPlano),
                };

                dic.TryGetValue("idEdificio", out string strIdEdificio);
                dic.TryGetValue("nombreEdificio", out string strNombreEdificio);

                edificio = new Espacio()
                {
                    Id = UtilidadesFormateoDatos.ConvertirStringLong(strIdEdificio),
                    Nombre = strNombreEdificio,
                  };
            }

#if DEBUG
            if (edificio!=null)
                Log.i($"ObtenerEspacioBaseUsuario()", $"edificio.Id = {edificio.Id}, edificio.Nombre = {edificio.Nombre}");
            if (espacioBase != null)
                Log.i($"ObtenerEspacioBaseUsuario()", $"espacioBase.Id = {espacioBase.Id}, espacioBase.Nombre = {espacioBase.Nombre}");
#endif

            return (edificio, espacioBase);
        }


    }
}
