using System.Linq;
using Xamarin.Forms;

namespace Renrotix.Nucleo.Utilidades.Controles
{
    /// <summary>
    /// Crea un grid en el que se van incrementando las filas por elementos añadidos
    /// </summary>
    public class DinamycRowGrid : Grid
    {
        /// <summary>
        /// Es el elemtno seleccionado
        /// </summary>
        public View VistaSeleccionada;


        /// <summary>
        /// Numero de columnas del grid dinamico
        /// </summary>
        public int Columnas
        {
            // Every column is cleared before the new ones are added, and views already placed keep
            // their column index. With zero columns, Add divides by zero.
            set
            {
                // Se limpian las columnas
                this.ColumnDefinitions.Clear();

                // Se añaden el numero de columnas deseadas
                for (int i = 0; i < value; i++)
                {
                    // Equal star widths give every tile column the same share.
                    ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
                }
            }
        }


        /// <summary>
        /// constructor
        /// </summary>
        public DinamycRowGrid()
        {
            //Cada vez que ajusta el tamaño recalcula la altura de las filas
            SizeChanged += (sender, e) =>
            {
                // Height depends on Width, which is only known after layout, so it is recomputed
                // on each size change. Rows are as tall as the columns are wide: Width 320 with
                // spacing 6 and 3 columns gives (320 - 12) / 3 ≈ 102.7 per row.
                RecalcularAltura();
            };

            // Se añade la misma distancia de fila a columna 
            RowSpacing = ColumnSpacing;
        }


        /// <summary>
        /// Añade el elemento a la ultima fila y coluna disponible
        /// </summary>
        /// <param name="view">Vita contenido en el grid</param>
        public void Add(View view)
        {
            // Se añade una nueva fila si se tiene que añadir otro elmento
            if (Children.Count % ColumnDefinitions.Count == 0)
            {
                // A new row opens when the last one is full; with 3 columns, counts 0, 3 and 6
                // open one. The view goes to column Count % columns of the last row, so the fifth
                // view lands at column 1, row 1.
                RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
            }                    

            //Se añade el elemento a la columna y fila correspondiente 
            Children.Add(view, Children.Count % ColumnDefinitions.Count, RowDefinitions.Count - 1);

            // Se recalcula el tamaño del grid en pantalla
            RecalcularAltura();

            //Avisamos de un cambio en el grid
            OnPropertyChanged("Add");
        }


        /// <summary>
        /// Añade el elemento a la ultima fila y coluna disponible y a ademas lo traga el comando con parametro especifico
        /// </summary>
        /// <param name="view">vista que se añade</param>
        /// <param name="commandName">nombre del comando asignado a la pulsacion sobre la vista</param>
        /// <param name="commandParameter">parametros que se van a gestionar para el comando</param>
        public void Add(View view, string commandName, object commandParameter)
        {
            // Configuracion de comando sobre el elemento contenido en el grid
            var gesture = new TapGestureRecognizer();
            // Stores the tapped view, then dims it to 0.3 opacity and back, 100 ms each way. This
            // runs alongside the bound command.
            gesture.Tapped += async (sender, e) =>
            {
                // Obtenemos laproiedad contenida en el gesto
                VistaSeleccionada = (View)sender;

                // Hacemos la gestion correspondiente con el tamaño de la vista
                await ((View)sender).FadeTo(0.30f, 100, Easing.CubicOut);
                await ((View)sender).FadeTo(1, 100, Easing.SinOut);
            };

            // Configuracion del comando al segelccionar un elemento
            gesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(commandName));
            // The command is found by path in the binding context. The parameter binding has a
            // Source and no path, so it yields commandParameter itself.
            gesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding() { Source = commandParameter });


            // Se añade el gesto a la vista
            view.GestureRecognizers.Add(gesture);

            // Se añade la vista a la columan correspondiente
            Add(view);
        }


        /// <summary>
        /// Elimina un elemento del grid
        /// </summary>
        /// <param name="view">Elemento a eliminar</param>
        /// <returns>True si se ha podido eliminar</returns>
        public bool Remove(View view)
        {
            if (Children.Remove(view))
            {
                //reordenar el grid 
                Reorganizar();

                //Avisamos de un cambio en el grid
                OnPropertyChanged("Remove");

                return true;
            }

            return false;
        }


        /// <summary>
        /// Se reorganiza el contenido un grid
        /// </summary>
        private void Reorganizar()
        {
            // Se saca la lista de elementos contenidos
            var listItems = Children.Select(item => item).ToList();

            // Se borra todo el contenido del grid
            Children.Clear();
            // Rows are cleared as well so that Add rebuilds them from zero, packing the remaining
            // views in order. Each re-add raises "Add" before "Remove" is raised.
            RowDefinitions.Clear();

            // se añade de nuevo cada elemeto de forma ordenada como si fueran nuevos
            listItems.ForEach((item) => { Add(item); });


            // Se limpia la lista de la memoria
            listItems.Clear();

            //Se recalcula el  tamaño en pantalla
            RecalcularAltura();
        }


        /// <summary>
        /// Se recalcula el tamaño del grid dinamico
        /// </summary>
        private void RecalcularAltura()
        {
            // Se recalcula la altura con el formato de un "tile view" segun se han añadido mas columnas
            HeightRequest = ((Width - (ColumnDefinitions.Count - 1) * ColumnSpacing) / ColumnDefinitions.Count) * RowDefinitions.Count;
        }
    }
}
