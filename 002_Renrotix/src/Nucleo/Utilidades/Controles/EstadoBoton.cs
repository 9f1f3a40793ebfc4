/*
 * Three button states; Activado is the zero value and so the default.
 */
namespace Renrotix.Nucleo.Utilidades.Controles
{
    public enum EstadoBoton {
        Activado,
        Bloqueado,
        Desactivado
    }
}
