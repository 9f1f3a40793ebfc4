/*
 * Defines an Entry subclass that adds no behaviour of its own.
 */
using Xamarin.Forms;

namespace Renrotix.Nucleo.Utilidades.Controles
{
    public class EntryWithoutBorders : Entry
    {
        public EntryWithoutBorders()
        {
            
        }
    }
}
