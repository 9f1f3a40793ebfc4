/*
 * Backs a Xamarin.Forms Grid whose content is defined in XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriviZo.Presentacion.Vista.Elemento
{
    public partial class InformacionAcceso : Grid
    {
        public InformacionAcceso()
        {
            // Loads the XAML layout; without it the grid stays empty.
            InitializeComponent();
        }
    }
}
