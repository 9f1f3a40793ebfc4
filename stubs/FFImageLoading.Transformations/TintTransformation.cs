// Sustituto de FFImageLoading.Transformations (ningún registro lo sirve aquí): solo TintTransformation
// con las propiedades que usa CeldaReservaRegistro.xaml.
using FFImageLoading.Work;

namespace FFImageLoading.Transformations
{
    public class TintTransformation : ITransformation
    {
        public bool EnableSolidColor { get; set; }

        public string HexColor { get; set; }
    }
}
