/*
 * Describes one side-menu entry: an id, an icon name, a title tag and, optionally, a page type
 * with a navigation flag. The three static entries use ids 0, 1 and 2 and the three-argument
 * constructor, so their Pagina stays null and NavegarPagina false.
 */
using System;

namespace Renrotix.Nucleo.Modelo
{
    public class ElementoMenuLateral
    {
        public const long ID_CONTACTO = 0;
        public const long ID_ACERCA_DE = 1;
        public const long ID_LOGOUT = 2;

        public static readonly ElementoMenuLateral Contacto = new ElementoMenuLateral(ID_CONTACTO, "icono_persona_circulo", "menuLateral.contacto");
        public static readonly ElementoMenuLateral AcercaDe = new ElementoMenuLateral(ID_ACERCA_DE, "icono_informacion_circulo", "menuLateral.acercaDe");
        public static readonly ElementoMenuLateral Logout = new ElementoMenuLateral(ID_LOGOUT, "icono_logout_circulo", "menuLateral.cerrarSesion");

        public long Id { get; set; }

        public string Icono { get; set; }

        public string TagTitulo { get; set; }

        public Type Pagina { get; set; }

        public bool NavegarPagina { get; set; }

        public ElementoMenuLateral(long id, string icono, string tagTitulo)
        {
            Id = id;
            Icono = icono;
            TagTitulo = tagTitulo;
        }

        /// <summary>
        /// Sets id, icon and title through the shorter constructor first; navegarPagina defaults to
        /// false when omitted.
        /// </summary>
        public ElementoMenuLateral(long id, string icono, string titulo, Type pagina, bool navegarPagina = false) : this(id, icono, titulo)
        {
            Pagina = pagina;
            NavegarPagina = navegarPagina;
        }
    }
}
