/*
 * Backs the about screen: server, user, language and version strings are copied from Ajustes once
 * when the view model is built, and a tap command opens the app's privacy policy link through the
 * system launcher.
 */
using System;
using System.Windows.Input;
using Renrotix.Nucleo;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Renrotix.Presentacion.ModeloVista
{
  public class AcercaDeModeloVista : BaseModeloVista
  {
    public ICommand TextoPoliticaPrivacidad_TappedCommand => new Command(TextoPoliticaPrivacidad_Tapped);

    public void TextoPoliticaPrivacidad_Tapped()
    {
      Launcher.OpenAsync(new Uri(Ajustes.EnlacePoliticaPrivacidadAppRenrotix));
    }

    /// <summary>
    /// Initializers run once per instance, so a page built earlier keeps the old values if Ajustes
    /// changes later.
    /// </summary>
    public string Servidor { get; } = Ajustes.IdentificadorServidor;
    public string Usuario { get; } = Ajustes.NombreUsuario;
    public string Idioma { get; } = Ajustes.Idioma;
    public string Version { get; } = $"ver. {Ajustes.VersionApp}";
  }
}
