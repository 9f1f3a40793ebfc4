using System;
using System.IO;
using Xamarin.Forms;

namespace Renrotix.Nucleo.Utilidades
{
    public static class Codificador
    {
        /// <summary>La imagen que contiene el texto en Base64, o null si el texto no es Base64.</summary>
        public static ImageSource Base64StringToImageSource(string base64)
        {
            try
            {
                byte[] bytes = Convert.FromBase64String(base64);
                return ImageSource.FromStream(() => new MemoryStream(bytes));
            }
            catch (Exception ex) when (ex is FormatException || ex is ArgumentNullException)
            {
                Log.e("(Codificador) Base64StringToImageSource", "El texto no está en Base64", ex);
                return null;
            }
        }
    }
}
