// Sustituto de FFImageLoading.Forms (ningún registro lo sirve aquí): solo CachedImage con lo que usan
// los XAML de la app (Source, Transformations); gestos y comportamientos vienen de View.
using System.Collections.Generic;
using Xamarin.Forms;

namespace FFImageLoading.Work
{
    /// <summary>Transformación aplicable a una imagen.</summary>
    public interface ITransformation
    {
    }
}

namespace FFImageLoading.Forms
{
    public class CachedImage : View
    {
        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(CachedImage));

        [TypeConverter(typeof(ImageSourceConverter))]
        public ImageSource Source
        {
            get => (ImageSource)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public List<Work.ITransformation> Transformations { get; set; } = new List<Work.ITransformation>();
    }
}
