/*
 * Binds the page to a view model it creates, forwards appearance to it, and blanks the reserve
 * button's caption while the loading indicator is visible, restoring the translated text
 * otherwise.
 */
using Renrotix.Nucleo.Utilidades.Diccionario;
using PriviZo.Presentacion.ModeloVista;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriviZo.Presentacion.Vista
{
	public partial class ReservaPuestoVista : ContentPage
	{
		#region Atributos

		private readonly ReservaPuestoModeloVista ReservaPuestoModeloVista;

		#endregion

		#region Constructores

		/// <summary> Constructor </summary>
		public ReservaPuestoVista()
		{
			ReservaPuestoModeloVista = new ReservaPuestoModeloVista();
			InitializeComponent();
			BindingContext = ReservaPuestoModeloVista;

			// Subscribed after InitializeComponent, which creates the indicator; every property
			// change on it, not only IsVisible, reruns the handler.
			BotonReservarCargando.PropertyChanged += BotonReservarCargando_PropertyChanged;
        }
		protected override void OnAppearing()
		{
			ReservaPuestoModeloVista.OnAppearing();
		}
		#endregion

		#region Eventos

		void BotonReservarCargando_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			var actividad = sender as ActivityIndicator;
			if (actividad.IsVisible)
			{
				// Text changes are queued to the main thread so the button is updated on the UI
				// thread.
				Device.BeginInvokeOnMainThread(() =>
				{
					BotonReservar.Text = string.Empty;
				});
			}
			else
			{
				Device.BeginInvokeOnMainThread(() =>
				{
					BotonReservar.Text = Traductor.Traducir("vistaReservar.reservar");
				});
			}

		}

		#endregion
	}
}
