/*
 * Exercises the booking screens end to end through the app's text rendering, usually starting from
 * a session opened by IniciarSesion. Each test drives the app with commands built from element
 * numbers that Numero reads off the current screen text, so a screen must be captured before its
 * numbers are used. ReservarEnServidor books seats directly on the server between steps. This lets
 * the tests check what the app shows when its loaded lists fall behind the server.
 */
using System;
using Xunit;

namespace PriviZo.Pruebas
{
    /// <summary>Los trabajos de reserva, con la sesión de ana iniciada desde el login.</summary>
    public class ReservasPruebas : Entorno
    {
        [Fact]
        public void Reservar_PreguntaYReserva_YElPuestoSaleDeLaLista()
        {
            string pantalla = IniciarSesion();
            Assert.Contains("[ Edificio Central - Sala 1A ]", pantalla);
            // The date picker starts on today, and its allowed range ends fourteen days later.
            Assert.Contains($"fecha {Fecha(DateTime.Today)} (de {Fecha(DateTime.Today)} a {Fecha(DateTime.Today.AddDays(14))})", pantalla);
            Assert.Contains("(imagen descargada)", pantalla);
            Assert.Contains("selector Seleccione un puesto: —\n    1) Puesto 1A-01\n    2) Puesto 1A-02\n", pantalla);
            // Reservar stays disabled until a seat is chosen, so tapping it leaves the same screen
            // in place.
            Assert.Contains("[ Reservar ] (desactivado)", Tocar(pantalla, "Reservar"));

            string manana = Fecha(DateTime.Today.AddDays(1));
            // Picks tomorrow through the date control's number, so the seat chosen next is booked
            // for that day.
            Orden($"fecha {Numero(pantalla, "fecha")} {manana}");
            pantalla = Orden($"elegir {Numero(pantalla, "selector")} 2");
            Assert.Contains("[ Reservar ]\n", pantalla);

            string pregunta = Tocar(pantalla, "Reservar");
            // The confirmation box shows the price before anything is booked, and Cancelar must
            // return to the list with the seat still offered.
            Assert.Contains("│ Coste: 3,5 EUR\n│ ¿Desea reservar el puesto Puesto 1A-02?", pregunta);
            Assert.Contains("2) Puesto 1A-02", Tocar(pregunta, "Cancelar"));

            Assert.Contains("Reserva realizada correctamente.", Tocar(Tocar(pantalla, "Reservar"), "Aceptar"));
            // Closes the success message, after which the booked seat is gone from tomorrow's
            // list.
            pantalla = Orden("tocar 1");
            Assert.DoesNotContain("Puesto 1A-02", pantalla);
            // Moving to the following day shows the seat again and moving back hides it, so a
            // booking only takes its own day.
            Assert.Contains("Puesto 1A-02", Orden($"fecha {Numero(pantalla, "fecha")} {Fecha(DateTime.Today.AddDays(2))}"));
            Assert.DoesNotContain("Puesto 1A-02", Orden($"fecha {Numero(pantalla, "fecha")} {manana}"));
        }

        [Fact]
        public void Reservar_RechazadaPorElServidor_MuestraSuMensaje_YRecargarQuitaElPuesto()
        {
            string pantalla = Orden($"elegir {Numero(IniciarSesion(), "selector")} 1");
            // Another account books seat 1001 for today after the list was loaded, so the app
            // still offers the seat and the server refuses the booking.
            ReservarEnServidor("jordi", "jordi123", 1001, DateTime.Today);

            pantalla = Tocar(Tocar(pantalla, "Reservar"), "Aceptar");
            // The server's text is shown with its code in brackets, and the whole screen is passed
            // as the failure message.
            Assert.True(pantalla.Contains("El puesto Puesto 1A-01 ya está reservado ese día (2)"), pantalla);
            pantalla = Orden("tocar 1");
            Assert.Contains("1) Puesto 1A-01", pantalla);
            // The list keeps the stale seat until the reload icon fetches it again.
            Assert.DoesNotContain("Puesto 1A-01", Tocar(pantalla, "icono_recargar"));
        }

        [Fact]
        public void ElegirEspacio_RecorreElArbol_YMuestraElEspacioElegido()
        {
            string pantalla = Tocar(IniciarSesion(), "Edificio Central - Sala 1A");
            Assert.Contains("════ Espacios ════", pantalla);
            // The tree entry one past each label's number opens that node, as the following
            // heading check confirms.
            pantalla = Orden("tocar " + (int.Parse(Numero(pantalla, "Edificio Central")) + 1));
            Assert.Contains("════ Edificio Central ════", pantalla);
            pantalla = Orden("tocar " + (int.Parse(Numero(pantalla, "Planta 1")) + 1));
            Assert.Contains("════ Planta 1 ════", pantalla);

            pantalla = Tocar(pantalla, "Sala 1B");
            Assert.Contains("[ Edificio Central - Sala 1B ]", pantalla);
            // This room has no picture, so a text notice replaces it.
            Assert.Contains("Imagen no disponible", pantalla);
            Assert.True(pantalla.Contains("1) Puesto 1B-01"), pantalla);

            // Booking the room's only seat leaves the selector showing its empty-list prompt once
            // the message is closed.
            pantalla = Tocar(Tocar(Orden($"elegir {Numero(pantalla, "selector")} 1"), "Reservar"), "Aceptar");
            Assert.Contains("selector No hay puestos disponibles: —", Orden("tocar 1"));
        }

        [Fact]
        public void MisReservas_FuturasEHistorico_ActualizarYCancelar()
        {
            DateTime manana = DateTime.Today.AddDays(1);
            // The booking exists before login, so the Próximas tab lists it on first load.
            ReservarEnServidor("ana", "ana123", 1001, manana);
            IniciarSesion();
            string pantalla = Tocar(Orden("menu"), "Mis reservas");
            Assert.Contains("[1] pestaña Próximas (actual)", pantalla);
            // Day headings use the Spanish short weekday followed by the day and the long month
            // name.
            Assert.Contains(manana.ToString("ddd d MMMM", new System.Globalization.CultureInfo("es-ES")) + " ──\n", pantalla);
            Assert.Contains("08:00\n    14:00\n    Puesto 1A-01\n    Sala 1A\n    3,5\n    €\n", pantalla);
            // Tab 2 holds past bookings.
            Assert.Contains("── lun 2 junio ──", Orden("tocar 2"));

            // A second booking made while the page is open stays hidden after returning to tab 1,
            // and only the list's refresh command fetches it.
            ReservarEnServidor("ana", "ana123", 1002, manana);
            pantalla = Orden("tocar 1");
            Assert.DoesNotContain("Puesto 1A-02", pantalla);
            pantalla = Orden("actualizar " + Numero(pantalla, "lista"));
            Assert.Contains("Puesto 1A-02", pantalla);

            // The first cross belongs to Puesto 1A-01: Cancelar in the dialog keeps that booking,
            // while Aceptar removes it and leaves 1A-02.
            Assert.Contains("¿Desea cancelar la reserva?", pantalla = Tocar(pantalla, "icono_cruz"));
            Assert.Contains("Puesto 1A-01", pantalla = Tocar(pantalla, "Cancelar"));
            pantalla = Tocar(Tocar(pantalla, "icono_cruz"), "Aceptar");
            Assert.Contains("[Toast] Reserva cancelada correctamente.", pantalla);
            Assert.DoesNotContain("Puesto 1A-01", pantalla);
            Assert.Contains("Puesto 1A-02", pantalla);
        }

        [Fact]
        public void Contacto_TextoNumeroYCorreoDelServidor_GuardadosParaLaSiguienteVisita()
        {
            // With an English phone language, the contact text comes back in English.
            Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
            string pantalla = IniciarSesion();
            pantalla = Tocar(Orden("menu"), "icono_persona_circulo");
            Assert.Contains("For any question about bookings, contact the reception desk.", pantalla);
            // Tapping the formatted number dials it with the spaces removed, and tapping the
            // address opens the mail app.
            Assert.Contains("[Teléfono] +34600123456", Tocar(pantalla, "+34 600 123 456"));
            Assert.Contains("[Correo] reservas@oficina.example", Tocar(pantalla, "reservas@oficina.example"));

            Orden("atras");
            // With the server stopped, the contact page still shows the number, so it must come
            // from what was saved on the first visit.
            PararServidor();
            Assert.Contains("+34 600 123 456", Tocar(Orden("menu"), "icono_persona_circulo"));
        }
    }
}
