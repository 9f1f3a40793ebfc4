/*
 * Empty-state view showing an icon and a message, set to a default box icon and a translated
 * default description when constructed. Setting Icono to null or Descripcion to blank or
 * whitespace falls back to those defaults, and both getters read straight from the XAML controls.
 */
using Renrotix.Nucleo.Utilidades.Diccionario;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Renrotix.Presentacion.Vista.Elemento
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class PaginaVacia : ContentView
  {
    private static readonly string IconoDefecto = "icono_caja_vacia";
    /// <summary>
    /// Translated once when the class is first used, so a later language change does not update it.
    /// </summary>
    private static readonly string DescripcionDefecto = Traductor.Traducir("paginaVacia.noElementosAMostrar");

    public ImageSource Icono
    {
      get
      {
        return ImagenIcono.Source;
      }
      set
      {
        // The default name converts implicitly from string to a file ImageSource.
        ImagenIcono.Source = value ?? IconoDefecto;
      }
    }

    public string Descripcion
    {
      get
      {
        return LabelDescripcion.Text;
      }
      set
      {
        LabelDescripcion.Text = !string.IsNullOrWhiteSpace(value) ? value : DescripcionDefecto ;
      }
    }

    public PaginaVacia()
    {
      InitializeComponent();
      // Must follow InitializeComponent, which creates ImagenIcono and LabelDescripcion.
      CargarDatos();
    }

    private void CargarDatos()
    {
      ImagenIcono.Source = IconoDefecto;
      LabelDescripcion.Text = DescripcionDefecto;
    }
  }
}
