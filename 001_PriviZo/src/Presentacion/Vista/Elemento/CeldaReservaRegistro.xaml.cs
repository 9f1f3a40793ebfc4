/*
 * Defines a list cell with compiled markup and a bindable property through which the cell can hold
 * another binding context alongside its own.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriviZo.Presentacion.Vista.Elemento
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CeldaReservaRegistro : ViewCell
    {
        /// <summary>
        /// Registered with a null default, so ParentBindingContext reads null until a binding or
        /// setter assigns it.
        /// </summary>
        public static BindableProperty ParentBindingContextProperty =
            BindableProperty.Create(nameof(ParentBindingContext), typeof(object), typeof(CeldaReservaRegistro), null);

        public object ParentBindingContext
        {
            get => GetValue(ParentBindingContextProperty);
            set => SetValue(ParentBindingContextProperty, value);
        }

        public CeldaReservaRegistro()
        {
            InitializeComponent();
            BindingContext = ParentBindingContext;
        }
    }
}
