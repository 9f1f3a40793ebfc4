/*
 * Downloads a document's content as a Base64 string through ServicioWebDocumento and decodes it
 * into a Xamarin.Forms ImageSource. The result is wrapped in a Documento<ImageSource> named after
 * the id as text. ObtenerImagen is the user-facing path: it rejects ids of zero or less and
 * content that fails to decode, logging, showing a translated toast and returning null.
 * ObtenerImagenSegundoPlano does neither check and shows no messages.
 */
using System.Threading.Tasks;
using Xamarin.Forms;
using Renrotix.Nucleo.Utilidades.Diccionario;
using Renrotix.Nucleo.Utilidades;
using Renrotix.Nucleo.Modelo;
using Renrotix.ServicioWeb;

namespace Renrotix.Negocio.Modelo
{
    public class ModeloDocumento
    {
        public ModeloDocumento()
        {
        }

        public async Task<Documento<ImageSource>> ObtenerImagen(long idDocumento)
        {
            // Ids of zero or below never reach the service, so a default long of 0 is reported as
            // invalid here.
            if (idDocumento > 0)
            {
                ServicioWebDocumento servicioWebDocumento = new ServicioWebDocumento();
                Documento<ImageSource> imagen = null;
                string contenidoImagen = await servicioWebDocumento.DescargarBinarioDocumento(idDocumento);
                // A null download leaves imagen null, and it is returned with no log or toast from
                // this method.
                if (contenidoImagen != null)
                {
                    ImageSource contenidoImageSource = Codificador.Base64StringToImageSource(contenidoImagen);
                    if (contenidoImageSource == null)
                    {
                        Log.e("ModeloDocumento:ObtenerImagen", "Ha ocurrido un error en la codificación de la imagen");
                        UtilidadesDialogos.Toast(Traductor.Traducir("documento.error.obtenerImagen"));
                        return null;
                    }
                    // The id becomes the document's name as text; for example, id 42 gives "42".
                    imagen = new Documento<ImageSource>(idDocumento.ToString(), contenidoImageSource);
                }

                return imagen;
            }
            else
            {
                Log.e("ModeloDocumento:ObtenerImagen", "Id Imagen no válido");
                UtilidadesDialogos.Toast(Traductor.Traducir("documento.error.obtenerImagen"));
                return null;
            }
        }

        public async Task<Documento<ImageSource>> ObtenerImagenSegundoPlano(long idDocumento)
        {
            // No id check here, so an id of 0 or below is sent to the service as given.
            ServicioWebDocumento servicioWebDocumento = new ServicioWebDocumento();
            Documento<ImageSource> imagen = null;
            string contenidoImagen = await servicioWebDocumento.DescargarBinarioDocumentoSegundoPlano(idDocumento);
            if (contenidoImagen != null)
            {
                ImageSource contenidoImageSource = Codificador.Base64StringToImageSource(contenidoImagen);
                // Unlike ObtenerImagen, a null decode result is still wrapped, so callers can
                // receive a Documento whose content is null.
                imagen = new Documento<ImageSource>(idDocumento.ToString(), contenidoImageSource);
            }
            return imagen;
        }
    }
}
