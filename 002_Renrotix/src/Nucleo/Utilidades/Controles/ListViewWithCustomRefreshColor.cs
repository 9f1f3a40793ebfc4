/*
 * Extends ListView with two bindable Color properties, RefreshColor and RefreshBackgroundColor,
 * both white by default; the class only stores them.
 */
using Xamarin.Forms;

namespace Renrotix.Nucleo.Utilidades.Controles
{
    public class ListViewWithCustomRefreshColor : ListView
    {
        /// <summary>
        /// Registered under the name "RefreshColor", which is how bindings and styles find it; the
        /// wrapper property below must use this same field.
        /// </summary>
        public static readonly BindableProperty RefreshColorProperty =
            BindableProperty.Create(
            "RefreshColor",
            typeof(Color), 
            typeof(ListViewWithCustomRefreshColor),
            Color.White);

        public static readonly BindableProperty RefreshBackgroundColorProperty =
            BindableProperty.Create(
            "RefreshBackgroundColor",
            typeof(Color),
            typeof(ListViewWithCustomRefreshColor),
            Color.White);



        /// <summary>
        /// The wrappers go through GetValue and SetValue, so values from XAML, styles, bindings and
        /// code all share one store.
        /// </summary>
        public Color RefreshColor
        {
            get { return (Color)GetValue(RefreshColorProperty); }
            set { SetValue(RefreshColorProperty, value); }
        }


        public Color RefreshBackgroundColor
        {
            get { return (Color)GetValue(RefreshBackgroundColorProperty); }
            set { SetValue(RefreshBackgroundColorProperty, value); }
        }

    }
}
