using System;
using System.Security.Cryptography;
using System.Text;

namespace Renrotix.Nucleo.Utilidades
{
    /// <summary>
    /// Cifrado del token de sesión que envía el servidor ("idSesion idUsuario idSesion2 versionApp"):
    /// AES con la clave de esta clase; el token es el vector de inicio seguido del texto cifrado, en Base64.
    /// </summary>
    public static class Encriptador
    {
        private static readonly byte[] Clave = Encoding.UTF8.GetBytes("Renrotix.Sesion.Clave.AES.256bit");

        public static string Encriptar(string texto)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = Clave;
                byte[] cifrado = aes.EncryptCbc(Encoding.UTF8.GetBytes(texto), aes.IV);
                byte[] token = new byte[aes.IV.Length + cifrado.Length];
                aes.IV.CopyTo(token, 0);
                cifrado.CopyTo(token, aes.IV.Length);
                return Convert.ToBase64String(token);
            }
        }

        /// <summary>Descifra el token; false (y texto nulo) si no es un token de esta clave.</summary>
        public static bool Desencriptar(string token, out string texto)
        {
            texto = null;
            try
            {
                byte[] datos = Convert.FromBase64String(token);
                using (Aes aes = Aes.Create())
                {
                    aes.Key = Clave;
                    int tamanoIv = aes.BlockSize / 8;
                    texto = Encoding.UTF8.GetString(aes.DecryptCbc(datos.AsSpan(tamanoIv), datos.AsSpan(0, tamanoIv)));
                    return true;
                }
            }
            catch (Exception ex) when (ex is FormatException || ex is CryptographicException || ex is ArgumentException)
            {
                Log.e("(Encriptador) Desencriptar", "Token no válido", ex);
                return false;
            }
        }
    }
}
