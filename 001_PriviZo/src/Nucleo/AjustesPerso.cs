/*
 * Keeps PriviZo's contact text, phone number, email and reservation lead days in the device
 * preferences, each stored under its own property name, so the values survive restarts. Values
 * that were never stored read as null.
 */
using Xamarin.Essentials;

namespace PriviZo.Nucleo
{
    /// <summary>
    /// Ajustes propios de PriviZo, guardados en las preferencias del dispositivo como los de Ajustes.
    /// </summary>
    public static class AjustesPerso
    {
        public static string TextoContacto
        {
            get => Preferences.Get(nameof(TextoContacto), null);
            set => Preferences.Set(nameof(TextoContacto), value);
        }

        public static string NumeroContacto
        {
            get => Preferences.Get(nameof(NumeroContacto), null);
            set => Preferences.Set(nameof(NumeroContacto), value);
        }

        public static string CorreoContacto
        {
            get => Preferences.Get(nameof(CorreoContacto), null);
            set => Preferences.Set(nameof(CorreoContacto), value);
        }

        public static int? DiasAntelacionReserva
        {
            // The number is stored as text: 7 is saved as "7" and read back as 7, while a missing
            // or non-numeric entry reads as null.
            get => int.TryParse(Preferences.Get(nameof(DiasAntelacionReserva), null), out int dias) ? dias : null;
            set => Preferences.Set(nameof(DiasAntelacionReserva), value?.ToString());
        }
    }
}
