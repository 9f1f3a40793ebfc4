using Xamarin.Forms;

namespace Renrotix.Nucleo.Utilidades.Controles
{
    /// <summary>
    /// Definición del botón en la apliación
    /// </summary>
    public class RenrotixBoton : Button
    {
        //En acciones largas es conveniente no dejar botones habilitados para no llevar a error al cliente
        public static BindableProperty EstadoBotonProperty = BindableProperty.Create(nameof(Estado), typeof(EstadoBoton), typeof(RenrotixBoton));

        public EstadoBoton Estado
        {
            // Storing Estado does not repaint the button. Colours change only through
            // CambiarEstado or a change to IsEnabled.
            set { SetValue(EstadoBotonProperty, value); }
            get { return (EstadoBoton)GetValue(EstadoBotonProperty); }
        }
        public RenrotixBoton()
        {
            //Estilo del botón
            CornerRadius = 8;
            IsEnabled = true;


            //Definimos estado inicial
            Estado = EstadoBoton.Activado;

            //Forzamos una primera actualización visual del botón
            CambiarEstado(Estado);
        }


        /// <summary>
        /// Cambia el estado visual del botón
        /// </summary>
        /// <param name="Estado"></param>
        public void CambiarEstado(EstadoBoton Estado)
        {
            switch (Estado)
            {
                case EstadoBoton.Activado:
                    TextColor = Color.White;
                    BackgroundColor = AzulFuerteRenrotix;
                    break;
                case EstadoBoton.Bloqueado:
                    TextColor = WhiteSmoke;
                    BackgroundColor = Color.LightGray;
                    break;
                case EstadoBoton.Desactivado:
                    TextColor = Color.LightGray;
                    BackgroundColor = WhiteSmoke;
                    break;
            }
        }


        protected override void OnPropertyChanged(string propertyName = null)
        {
            if ("IsEnabled".Equals(propertyName))
            {
                // Enabled maps to Activado and disabled to Bloqueado, but Estado itself is left
                // unchanged. Desactivado is reached only by calling CambiarEstado directly.
                CambiarEstado(IsEnabled ? EstadoBoton.Activado : EstadoBoton.Bloqueado);
            }

            base.OnPropertyChanged(propertyName);
        }


        #region Colores

        /// <summary>
        /// Read once, no later than the first button's constructor, so the "AzulFuerteRenrotix"
        /// resource must already be in the application resources by then.
        /// </summary>
        private static readonly Color AzulFuerteRenrotix = (Color)Application.Current.Resources["AzulFuerteRenrotix"];
        private static readonly Color WhiteSmoke = Color.WhiteSmoke;

        #endregion
    }

}
