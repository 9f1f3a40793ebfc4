using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Renrotix.Nucleo.Utilidades.Diccionario
{
    //Se define que la propiedad que recibe el xaml es la propiedad Text de la clase Traductor
    [ContentProperty("Text")]
    public class Traductor : IMarkupExtension
    {
        #region Miembros

        /*Obteemos todos los ASSEMBLIES (Namespace) del proyecto*/
        private static readonly List<Assembly> projectAssemblies = AppDomain.CurrentDomain.GetAssemblies()
            .Where(x => x.FullName.Contains("Renrotix"))
            .ToList(); //Esta linea devuelve un listado de todos los assemblies (Namespace) del proyecto


        /*Obtiene la lista de todos los nombres <Nombre(namespace).Nombre(fichero Diccionario)> de los diccionarios con terminacion resources*/
        private static readonly List<string> diccionariesResourcesNames = projectAssemblies
            .SelectMany(a => a.GetManifestResourceNames())
            .Where(rn => rn.Contains("Diccionario") && rn.Contains(".resources"))
            .Select(rn => rn.Replace(".resources", ""))
            .ToList(); //Esta linea devuelve en un listado la cadena <Nombre(namespace).Nombre(fichero Diccionario)> por cada diccionario con terminacion resources


        /*Obtiene los Types de todos los diccionarios, hay que tiener en cunta que se puede usar reflection*/
        private static readonly List<Type> diccionariesResourcesTypes = projectAssemblies
            .SelectMany(x => x.GetTypes())
            .Where(t => diccionariesResourcesNames.Contains(t.FullName))
            .ToList(); //Esta linea devuelve el Type de cada Diccionario que se encuentre en el Namespace Diccionario (Esa ruta es la valida siempre)


        /*Obtiene los Lazy<...> en los que se basará el gestor de búsqueda*/
        private static readonly List<Lazy<ResourceManager>> resourcesList = diccionariesResourcesTypes
            .Select(r => new Lazy<ResourceManager>(() => new ResourceManager(r.FullName, r.GetTypeInfo().Assembly)))
            .ToList(); //Esta linea devuelve el Lazy de cada Type de Diccionario que ha encontrado con anterioridad

        #endregion

        /// <summary>
        /// Key looked up in the dictionaries; it is filled from the XAML element content because of
        /// the ContentProperty attribute.
        /// </summary>
        public string Text { get; set; }

        public Traductor()
        {
            //Assemblies y diccionarios se tienen que generar una única vez
        }

        /// <summary>
        /// Traduce la entrada al diccionario con el idioma en ese momento en la aplicacion
        /// </summary>
        /// <param name="serviceProvider"></param>
        /// <returns></returns>
        public object ProvideValue(IServiceProvider serviceProvider)
        {
            //Si viene cadena vacía directamente devoovemos cadena vacía

            if (string.IsNullOrWhiteSpace(Text))
            {
                return "";
            }

            // The culture is read on every call, not cached, so a language change applies to the
            // next lookup.
            CultureInfo ci = Ajustes.Cultura;

            //Verificamos si existe la traduccion en alguno de tos los resources disponibles cargados
            var traduccion = TraducirTag(this.Text, ci);

            //Si existe se guarda en la variable resultado, si no se deplaza la cadena tal cual de entrada
            string _resultado = traduccion ?? this.Text;

            // When no dictionary has the key, the key itself is shown; for example "login.entrar"
            // stays as written.
            return _resultado;
        }

        /// <summary>
        /// Traduce la cadena de entrada
        /// </summary>
        /// <param name="key"></param>
        /// <param name="parametros"></param>
        /// <returns></returns>
        public static string Traducir(string key, params string[] parametros)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                return "";
            }

            CultureInfo ci = Ajustes.Cultura;

            //Verificamos si existe la traduccion en alguno de tos los resources disponibles cargados
            var traduccion = TraducirTag(key, ci);

            //Si existe se guarda en la variable resultado, si no se desplaza la cadena tal cual de entrada
            string _resultado = traduccion ?? key;

            //Se sustituyen los parámetros indicados en la cadena traducida
            if (parametros != null && parametros.Length > 0)
            {
                // Placeholders are filled after translation, so they must appear in the translated
                // text. A key with no translation gets its own placeholders filled.
                _resultado = SubstituirParametros(_resultado, parametros);
            }

            return _resultado;
        }


        /// <summary>
        /// Obtiene en el ReosurceManager si existe la traduccion en fincón del dicconario y cultura indicado
        /// </summary>
        /// <param name="key"></param>
        /// <param name="ci"></param>
        /// <returns></returns>
        private static string TraducirTag(string key, CultureInfo ci)
        {
            // The list is built once in the static initialisers. It is empty when no manifest
            // resource name contains both "Diccionario" and ".resources".
            if (resourcesList == null || resourcesList.Count < 1)
            {
                return null;
            }

            string traduccion = null;

            // The first dictionary that returns a non-null string wins, so a key found in several
            // dictionaries comes from the earliest one in assembly and type order.
            foreach (var resources in resourcesList)
            {
                try
                {
                    // Value creates each ResourceManager on first use. GetString gives null when
                    // neither the culture nor its fallbacks hold the key.
                    traduccion = resources.Value.GetString(key, ci);
                }
                catch (MissingManifestResourceException e)
                {
                    Log.e("(Traductor) TraducirTag", "MissingManifestResourceException", e);
                    // Any failure ends the whole search without trying the remaining dictionaries,
                    // and the caller falls back to the key.
                    return null;
                }
                catch (Exception e)
                {
                    Log.e("(Traductor) TraducirTag", "Exception", e);
                    return null;
                }

                if (traduccion != null)
                {
                    return traduccion;
                }
            }

            return null;
        }


        /// <summary>
        /// Sustituye los parámetros indicados en la cadena de entrada
        /// </summary>
        /// <param name="tagTraducido"></param>
        /// <param name="parametros"></param>
        /// <returns></returns>
        private static string SubstituirParametros(string tagTraducido, string[] parametros)
        {
            //Si al tag traducido le pasamos nulo, devolvemos nulo
            if (string.IsNullOrWhiteSpace(tagTraducido))
            {
                // A blank translated text returns null rather than the text, and Traducir passes
                // that null on.
                return null;
            }

            string resultado = tagTraducido;

            // Si el parámetro es nulo, en vez de {0} mostraremos ""
            if (parametros != null && parametros.Length > 0)
            {
                // This is plain text replacement, not string.Format: "{0} of {1}" with ["3", null]
                // gives "3 of ". Braces with no matching index stay as they are, and a repeated
                // placeholder is replaced everywhere.
                for (int i = 0; i < parametros.Length; i++)
                {
                    if (parametros[i] == null)
                    {
                        resultado = resultado.Replace("{" + i + "}", "");
                    }
                    else
                    {
                        resultado = resultado.Replace("{" + i + "}", parametros[i]);
                    }
                }
            }

            return resultado;
        }
    }
}
