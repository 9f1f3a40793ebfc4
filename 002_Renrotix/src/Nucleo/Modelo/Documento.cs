using System.ComponentModel;

namespace Renrotix.Nucleo.Modelo
{
    /// <summary>
    /// Documento genérico.
    /// </summary>
    /// <typeparam name="T">Tipo de dato del contenido del documento.</typeparam>
    public class Documento<T> : INotifyPropertyChanged
    {
        /// <summary>
        /// Id del documento.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Almacena el contenido del documento.
        /// </summary>
        public T _contenido;

        /// <summary>
        /// Contenido del documento.
        /// </summary>
        public T Contenido
        {
            get
            {
                return _contenido;
            }
            set
            {
                // Writing the public _contenido field directly bypasses this setter, so no change
                // is notified.
                _contenido = value;
                // Raised on every assignment, even of an equal value. It is also raised from the
                // constructor, where no handler can be subscribed yet.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Contenido)));
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="id">Id del documento.</param>
        /// <param name="contenido">Contenido del docunento.</param>
        public Documento(string id, T contenido)
        {
            Id = id;
            Contenido = contenido;
        }

        /// <summary>
        /// Only Contenido raises this; changes to Id are not notified.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
