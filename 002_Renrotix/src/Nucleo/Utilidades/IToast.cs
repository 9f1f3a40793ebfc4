namespace Renrotix.Nucleo.Utilidades
{
    /// <summary>
    /// Mensaje corto de la plataforma que no espera al usuario; cada plataforma lo implementa y lo
    /// registra en el DependencyService, como ILocalize.
    /// </summary>
    public interface IToast
    {
        void Mostrar(string mensaje);
    }
}
