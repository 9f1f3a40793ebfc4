// Sustituto del teléfono: arranca la app como lo haría la actividad principal de un proyecto Android
// y la maneja con una pantalla de texto y el teclado (una orden por línea; ver README).
using System;

namespace Telefono
{
    public static class Program
    {
        public static void Main()
        {
            // La app escribe en la consola del teléfono; la pantalla sale por la de la máquina.
            var consola = Console.Out;
            using (var telefono = new Telefono())
            {
                consola.Write(telefono.Arrancar());
                string linea;
                while ((linea = Console.ReadLine()) != null)
                {
                    consola.WriteLine("> " + linea);
                    string pantalla = telefono.Orden(linea);
                    if (pantalla == null)
                        break;
                    consola.Write(pantalla);
                }
            }
        }
    }
}
