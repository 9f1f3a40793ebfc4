/*
 * Checks login and session behaviour from a cold start, using Arrancar to restart the app and read
 * its first screen. Settings written in one step carry over to the next Arrancar, such as the
 * phone language, the remembered session or the saved password. For that reason, the order of
 * steps within each test matters. Login fields are reached by the numbers Numero reads from the
 * screen. External actions, such as opening a browser or showing a toast, appear as bracketed
 * lines.
 */
using System;
using Xunit;

namespace PriviZo.Pruebas
{
    /// <summary>Los trabajos de la sesión, desde el arranque de la app en el teléfono.</summary>
    public class SesionPruebas : Entorno
    {
        [Fact]
        public void Arranque_HablaElIdiomaDelTelefonoOEspanol()
        {
            // English and Catalan are supported, while German falls back to Spanish.
            Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
            string pantalla = Arrancar();
            Assert.Contains("✎ Password:", pantalla);
            // Go is the English label of the login button, which is disabled while the fields are
            // empty.
            Assert.Contains("[ Go ] (desactivado)", pantalla);

            Environment.SetEnvironmentVariable("LANG", "ca_ES.UTF-8");
            Assert.Contains("✎ Contrasenya:", Arrancar());

            Environment.SetEnvironmentVariable("LANG", "de_DE.UTF-8");
            Assert.Contains("✎ Contraseña:", Arrancar());
        }

        [Fact]
        public void Arranque_ConSesionRecordada_AbreLaPaginaPrincipal()
        {
            // Remembering the session makes the next start skip the login page.
            IniciarSesion(recordar: true);

            string pantalla = Arrancar();
            Assert.Contains("════ Reservar puesto ════", pantalla);
            Assert.Contains("Edificio Central - Sala 1A", pantalla);
            Assert.Contains("Mis reservas", Orden("menu"));
        }

        [Fact]
        public void Login_ConDatosCorrectos_AbreLaPaginaPrincipal_YAcercaDeMuestraServidorYUsuario()
        {
            string pantalla = Arrancar();
            Assert.Contains("[ Acceder ] (desactivado)", pantalla);
            Orden($"escribir {Numero(pantalla, "✎ Usuario")} ana");
            // The button stays disabled with only the user and password filled, and it enables
            // once the server address is also entered.
            Assert.Contains("[ Acceder ] (desactivado)", Orden($"escribir {Numero(pantalla, "✎ Contraseña")} ana123"));
            pantalla = Orden($"escribir {Numero(pantalla, "✎ Servidor")} {Url}");
            Assert.Contains("[ Acceder ]\n", pantalla);

            // The first login shows the privacy policy. The two numbered taps get past it, after
            // which Acceder opens the main page.
            Assert.Contains("Política de Privacidad de la aplicación", Tocar(pantalla, "Acceder"));
            Orden("tocar 1");
            Orden("tocar 8");
            Assert.Contains("════ Reservar puesto ════", Tocar(pantalla, "Acceder"));

            pantalla = Tocar(Orden("menu"), "Acerca de");
            Assert.Contains("════ Acerca de ════", pantalla);
            Assert.Contains("Servidor:\n" + Url, pantalla);
            Assert.Contains("Usuario:\nana", pantalla);
            // The reported language is es, the Spanish one.
            Assert.Contains("Idioma:\nes", pantalla);
        }

        [Fact]
        public void Login_Rechazado_MuestraElMensajeDelServidor_YSinServidorElDeLaApp()
        {
            // A wrong password shows the server's text with its code in brackets, and tapping 1
            // closes it.
            Assert.Contains("Usuario o contraseña incorrectos (1)", IniciarSesion(pwd: "mala"));
            string pantalla = Orden("tocar 1");

            // Nothing answers on port 9 of the loopback address, so the app shows its own
            // connection message with code -21 and keeps the typed user name.
            pantalla = Tocar(Orden($"escribir {Numero(pantalla, "✎ Servidor")} http://127.0.0.1:9"), "Acceder");
            Assert.Contains("[Toast] No ha sido posible establecer una conexión con el servidor", pantalla);
            Assert.Contains("(-21)", pantalla);
            Assert.Contains("✎ Usuario: ana", pantalla);
        }

        [Fact]
        public void Login_MostrarYOcultarContrasena_YGuardarlaSegunElInterruptor()
        {
            string pantalla = Orden($"escribir {Numero(Arrancar(), "✎ Contraseña")} secreta");
            // The password is masked with one dot per character, so "secreta" shows seven dots.
            Assert.Contains("✎ Contraseña: •••••••", pantalla);

            // The crossed-eye icon reveals the text, and the plain eye hides it again.
            pantalla = Tocar(pantalla, "icono_ojo_tachado");
            Assert.Contains("✎ Contraseña: secreta", pantalla);
            pantalla = Tocar(pantalla, "(imagen icono_ojo)");
            Assert.Contains("✎ Contraseña: •••••••", pantalla);

            // Guardar contraseña (7) después de escribirla la guarda; quitarlo la borra.
            Orden("tocar 7");
            // After a restart, the saved password is back and still masked.
            Assert.Contains("✎ Contraseña: •••••••", Arrancar());
            Orden("tocar 7");
            Assert.Contains("✎ Contraseña: \n", Arrancar());
        }

        [Fact]
        public void Login_Enlaces_AcercaDeWebYPolitica()
        {
            string pantalla = Arrancar();
            // The logo and the policy link both open the browser.
            Assert.Contains("[Navegador] https://nube.servidor.example/\n", Tocar(pantalla, "imagen_renrotix_systems_rectangular"));
            Assert.Contains("[Navegador] https://nube.servidor.example/politica-privacidad\n", Tocar(pantalla, "Política de Privacidad"));

            pantalla = Tocar(pantalla, "icono_informacion_circulo");
            Assert.Contains("════ Acerca de ════", pantalla);
            // The about page can be opened before login and shows the app version.
            Assert.Contains("ver. 1.0.0.0", pantalla);
            Assert.Contains("[Navegador] https://nube.servidor.example/politica-privacidad-app\n", Tocar(pantalla, "política privacidad"));
            // Going back from the about page returns to the login form.
            Assert.Contains("✎ Usuario:", Orden("atras"));
        }

        [Fact]
        public void MenuLateral_CambiaDePagina_YCerrarSesionVuelveAlLogin()
        {
            IniciarSesion(recordar: true);

            Assert.Contains("pestaña Próximas (actual)", Tocar(Orden("menu"), "Mis reservas"));
            Assert.Contains("════ Reservar puesto ════", Tocar(Orden("menu"), "Reservar"));
            Assert.Contains("════ Contacto ════", Tocar(Orden("menu"), "Contacto"));
            // Going back from Contacto returns to the page that was open before it.
            Assert.Contains("════ Reservar puesto ════", Orden("atras"));
            Assert.Contains("════ Acerca de ════", Tocar(Orden("menu"), "Acerca de"));
            Orden("atras");

            // Logging out keeps the user name and server in the form. The next start then opens
            // the login page, even though the session had been remembered.
            string pantalla = Tocar(Orden("menu"), "Cerrar sesión");
            Assert.Contains("✎ Usuario: ana", pantalla);
            Assert.Contains("✎ Servidor: " + Url, pantalla);
            Assert.Contains("✎ Usuario: ana", Arrancar());
        }
    }
}
