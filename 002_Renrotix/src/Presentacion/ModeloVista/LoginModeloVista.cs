/*
 * Drives the login screen: the user, password and server fields and the two switches start from
 * values saved in Ajustes and write each change back, and every field change recomputes whether
 * the login button is enabled. Login validates the fields and policy acceptance, calls
 * ModeloSesion.IniciarSesion, and on success pushes the main page and drops the bottom page of the
 * navigation stack. The base click flag keeps one action at a time across login, about, policy and
 * web links, while MostrarCargando shows progress.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Renrotix.Nucleo;
using Renrotix.Nucleo.Utilidades;
using Renrotix.Nucleo.Utilidades.Diccionario;
using Renrotix.Negocio.Modelo;
using Renrotix.Presentacion.Vista;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Renrotix.Presentacion.ModeloVista
{
  public class LoginModeloVista : BaseModeloVista
  {
    /// <summary>
    /// The password field is seeded with whatever was last stored, which is null unless remembering
    /// was on.
    /// </summary>
    private string _usuario = Ajustes.NombreUsuarioPantalla;
    private string _password = Ajustes.PwdUsuario;
    private string _servidor = Ajustes.IdentificadorServidorPantalla;
    private bool _botonLoginActivado, _mostrarCargando;
    private bool _recordarPwd = Ajustes.RecordarPwd;
    private bool _aceptarPolitica = Ajustes.AceptarPolitica;
    public string VersionApp { get; } = $"ver. {Ajustes.VersionApp}";

    public string Usuario
    {
      get { return _usuario; }
      set
      {
        SetValue(ref _usuario, value);
        // Each field setter refreshes the button state, so it turns on only once all three fields
        // hold non-blank text.
        BotonLoginActivado = HabilitarBotonLogin();
        Ajustes.NombreUsuarioPantalla = value;
      }
    }

    public string Password
    {
      get { return _password; }
      set
      {
        SetValue(ref _password, value);
        BotonLoginActivado = HabilitarBotonLogin();
        // Reads the stored switch rather than the field; the RecordarPwd setter keeps both equal,
        // so the password is saved only while remembering is on.
        Ajustes.PwdUsuario = Ajustes.RecordarPwd ? value : null;
      }
    }

    public string Servidor
    {
      get { return _servidor; }
      set
      {
        SetValue(ref _servidor, value);
        BotonLoginActivado = HabilitarBotonLogin();
        Ajustes.IdentificadorServidorPantalla = value;
      }
    }

    public bool BotonLoginActivado
    {
      get { return _botonLoginActivado; }
      set { SetValue(ref _botonLoginActivado, value); }
    }

    public bool RecordarPwd
    {
      get { return _recordarPwd; }
      set
      {
        SetValue(ref _recordarPwd, value);
        Ajustes.RecordarPwd = value;
        // The stored password follows the switch: the typed one is saved when it is turned on and
        // cleared when it is turned off.
        Ajustes.PwdUsuario = value ? Password : null;
      }
    }
    
    public bool AceptarPolitica
    {
      get { return _aceptarPolitica; }
      set
      {
        SetValue(ref _aceptarPolitica, value);
        Ajustes.AceptarPolitica = value;
      }
    }

    public bool MostrarCargando
    {
      get { return _mostrarCargando; }
      set { SetValue(ref _mostrarCargando, value); }
    }

    public ICommand CommandAcercaDe => new Command(AcercaDe);
    /// <summary>
    /// HabilitarBotonLogin also serves as the command's CanExecute, matching the BotonLoginActivado
    /// binding.
    /// </summary>
    public ICommand CommandLogin => new Command(Login, HabilitarBotonLogin);
    public ICommand CommandRenrotixInfo => new Command(WebRenrotix);
    public ICommand CommandPolitica => new Command(Politica);

    public override void OnAppearing()
    {
      base.OnAppearing();
      // Clears the spinner when the page shows again.
      MostrarCargando = false;
    }

    async void AcercaDe()
    {
      if (CanClick())
      {
        DisableClick();
        await Application.Current.MainPage.Navigation.PushAsync(new AcercaDeVista());
        // Clicks are re-enabled once the push has finished, so a second tap cannot push a second page.
        EnableClick();
      }
    }

    void Politica()
    {
      if (CanClick())
      {
        DisableClick();
        // OpenAsync is not awaited, so clicks are re-enabled straight after the launch request
        // rather than after the browser opens.
        Launcher.OpenAsync(new Uri(Ajustes.EnlacePoliticaPrivacidadRenrotix));
        EnableClick();
      }
    }

    void WebRenrotix()
    {
      if (CanClick())
      {
        DisableClick();
        Launcher.OpenAsync(new Uri(Ajustes.EnlaceWebRenrotix));
        EnableClick();
      }
    }

    void Login()
    {
      // The task is not awaited; LoginAsync catches its own exceptions and re-enables clicks in
      // finally.
      LoginAsync().ConfigureAwait(false);
    }

    async Task LoginAsync()
    {
      if (CanClick())
      {
        DisableClick();
        MostrarCargando = true;

        try
        {
          var modeloSesion = new ModeloSesion();
          // Local validation runs first, so an empty field or unaccepted policy never reaches the
          // server.
          bool ok = ComprobarCamposLogin();
          if (ok)
          {
            ok = await modeloSesion.IniciarSesion(Usuario, Password, Servidor);
          }

          if (ok)
          {
            // A null page leaves the user on this screen with the spinner hidden.
            var paginaInicio = UtilidadesVista.InstanciarPagina("PaginaBaseVista");
            if (paginaInicio != null)
            {
              await Application.Current.MainPage.Navigation.PushAsync(paginaInicio);
              // Removing the bottom of the stack after the push stops back navigation from
              // returning to it; the spinner stays on because this page is left behind.
              Application.Current.MainPage.Navigation.RemovePage(
                Application.Current.MainPage.Navigation.NavigationStack.FirstOrDefault());
            }
            else
            {
              MostrarCargando = false;
            }
          }
          else
          {
            MostrarCargando = false;
          }
        }
        catch (Exception ex)
        {
          Log.e("(LoginModeloVista) Login", "Error no controlado", ex);
          UtilidadesDialogos.Toast("serviciosWeb.error.errorInterno".Traducir());
          MostrarCargando = false;
        }
        finally
        {
          // Runs on success, failure and exception, so a failed attempt can be retried.
          EnableClick();
        }
      }
    }

    bool HabilitarBotonLogin()
    {
      return !string.IsNullOrWhiteSpace(Usuario)
             && !string.IsNullOrWhiteSpace(Password)
             && !string.IsNullOrWhiteSpace(Servidor);
    }

    /// <summary>
    /// Unlike HabilitarBotonLogin it also requires policy acceptance, and the else-if chain alerts
    /// only the first failing check, e.g. blank user and blank server shows just the user message.
    /// </summary>
    bool ComprobarCamposLogin()
    {
      bool resultado = true;
      
      if (string.IsNullOrWhiteSpace(Usuario))
      {
        UtilidadesDialogos.Alerta("login.campoUsuarioVacio".Traducir());
        resultado = false;
      }
      else if (string.IsNullOrWhiteSpace(Password))
      {
        UtilidadesDialogos.Alerta("login.campoPdwVacio".Traducir());
        resultado = false;
      }
      else if (string.IsNullOrWhiteSpace(Servidor))
      {
        UtilidadesDialogos.Alerta("login.campoServidorVacio".Traducir());
        resultado = false;
      }
      else if (!AceptarPolitica)
      {
        UtilidadesDialogos.Alerta("login.politicaNoAceptada".Traducir());
        resultado = false;
      }

      return resultado;
    }

  }
}
