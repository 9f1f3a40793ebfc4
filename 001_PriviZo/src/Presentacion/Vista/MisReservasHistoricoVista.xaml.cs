/*
 * Content view whose layout comes entirely from XAML; the constructor only loads that markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PriviZo.Presentacion.ModeloVista;

namespace PriviZo.Presentacion.Vista
{
    public partial class MisReservasHistoricoVista : ContentView
    {
        public MisReservasModeloVista misReservasModeloVista;

        public MisReservasHistoricoVista()
        {

            InitializeComponent();
        }
    }
}
