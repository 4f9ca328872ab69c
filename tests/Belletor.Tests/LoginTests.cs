// Tests: logging in as client or promoter, the re-login at start, PIN recovery and logging out.
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Belletor.App.Entities;
using Xunit;

namespace Belletor.Tests
{
    /// <summary>
    /// Signs seeded accounts in and out through the login page, then checks where each one lands,
    /// what Settings and the server hold afterwards, and what a restart does with a stored session.
    /// LogIn lets Session.LogIn fill and submit the form, then opens Ajustes only when the tabs are
    /// showing, so an alert or the company chooser stays on screen for the test to check. Each test
    /// starts and disposes its own session.
    /// </summary>
    public class LoginTests
    {
        internal static void LogIn(Session session, string email, string pin)
        {
            session.LogIn(email, pin);
            ToSettings(session);
        }

        /// <summary>Opens the Ajustes tab, when the tabs are on screen.</summary>
        static void ToSettings(Session session)
        {
            // Tapping only when the tab is listed leaves alerts and the chooser alone. After the
            // tap, Ajustes is the current tab.
            if (session.Screen.Contains("tab: Ajustes")) session.Run($"tap {session.Number("tab: Ajustes")}");
        }

        [Fact]
        public async Task ClientLogsInToTheClientTabs()
        {
            await using var session = await Session.StartAsync();

            LogIn(session, "cliente@belletor.test", "1234");

            Assert.Contains("tab: Ajustes (current)", session.Screen);
            // A client's Ajustes lists the personal data with its validation status.
            Assert.Contains("tap: Datos Personales | Validado", session.Screen);
            Assert.Contains("button: CERRAR SESIÓN", session.Screen);
        }

        [Fact]
        public async Task PromoterLogsInToThePromoterTabs()
        {
            await using var session = await Session.StartAsync();

            LogIn(session, "promotor@belletor.test", "4321");

            Assert.Contains("tab: Ajustes (current)", session.Screen);
            Assert.Contains("Cambiar Contraseña", session.Screen);
            // A promoter's Ajustes has no personal-data entry and brings up no alert, and this
            // account leaves Settings.Modalidad at 2.
            Assert.DoesNotContain("Datos Personales", session.Screen);
            Assert.DoesNotContain("-- alert", session.Screen);
            Assert.Equal(2, Settings.Modalidad);
        }

        [Fact]
        public async Task WrongPinOrEmptyEmailAlertsAndStaysOnLogin()
        {
            await using var session = await Session.StartAsync();

            LogIn(session, "cliente@belletor.test", "9999");
            Assert.Contains("El correo o la contraseña no son válidos.", session.Screen);
            session.Run("ok");
            // A wrong PIN only alerts, and the login page stays open for another try.
            Assert.Contains("(LoginPage)", session.Screen);

            // A type command with no text leaves the e-mail field empty. The server then finds no
            // account, and the alert differs from the wrong-PIN one.
            session.Run($"type {session.Number("Correo Electrónico")}");
            session.Run($"tap {session.Number("button: INICIAR SESIÓN")}");
            Assert.Contains("No se encontró una cuenta con ese correo.", session.Screen);
            session.Run("ok");
            Assert.Contains("(LoginPage)", session.Screen);
            // After both failures nobody is signed in.
            Assert.False(Settings.Logeado);
        }

        [Fact]
        public async Task SeveralHoldersLetTheUserChooseOne()
        {
            await using var session = await Session.StartAsync();

            LogIn(session, "multi@belletor.test", "1111");
            Assert.Contains("-- choose: Selecciona la empresa", session.Screen);
            // The chooser numbers each company in parentheses, and the regex takes the PrinoTec
            // one's number, so "(2) Comercializadora PrinoTec" gives 2.
            var choice = Regex.Match(session.Screen, @"\((\d+)\) Comercializadora PrinoTec").Groups[1].Value;
            session.Run($"choose {choice}");
            // LogIn stopped at the chooser, so Ajustes is opened here once a company is picked.
            ToSettings(session);

            Assert.Contains("tab: Ajustes (current)", session.Screen);
            // The chosen holder is stored in Settings as the text "2".
            Assert.Equal("2", Settings.IdHolder);
        }

        [Fact]
        public async Task StartWhileSignedInOpensTheStoredRoleWithoutTyping()
        {
            await using var session = await Session.StartAsync();
            LogIn(session, "promotor@belletor.test", "4321");

            // A restart while signed in opens the promoter's tabs straight away, with no login
            // form.
            session.Restart();
            ToSettings(session);

            Assert.Contains("Cambiar Contraseña", session.Screen);
            Assert.Contains("button: CERRAR SESIÓN", session.Screen);
        }

        [Fact]
        public async Task RecoveredPinLogsInAndTheOldOneSignsOutAtStart()
        {
            await using var session = await Session.StartAsync();
            LogIn(session, "cliente@belletor.test", "1234");
            session.Run($"tap {session.Number("CERRAR SESIÓN")}");
            session.Run("ok");

            session.Run($"tap {session.Number("INICIAR SESIÓN")}");
            session.Run($"tap {session.Number("¿Olvidaste tu pin?")}");
            // Recuperar with the e-mail field empty alerts that no account is registered.
            session.Run($"tap {session.Number("Recuperar")}");
            Assert.Contains("No existe una cuenta registrada con ese correo.", session.Screen);
            session.Run("ok");
            session.Run($"type {session.Number("Correo Electrónico")} cliente@belletor.test");
            session.Run($"tap {session.Number("Recuperar")}");
            Assert.Contains("-- alert: Correcto", session.Screen);
            session.Run("ok");
            Assert.Contains("(LoginPage)", session.Screen);

            // The new PIN is the first run of four digits in the last outbox message.
            var pin = Regex.Match(session.Server.Outbox.Last(), @"\d{4}").Value;
            session.Run($"type {session.Number("Correo Electrónico")} cliente@belletor.test");
            session.Run($"type {session.Number("Pin de seguridad")} {pin}");
            session.Run($"tap {session.Number("button: INICIAR SESIÓN")}");
            ToSettings(session);
            Assert.Contains("tap: Datos Personales", session.Screen);

            // A PIN changed elsewhere makes the stored session fail at the next start: signed out, home page.
            lock (session.Server.Gate)
            {
                // Changes the server-side PIN directly, while holding Server.Gate, so the PIN
                // stored on the phone no longer matches.
                session.Server.Users.Single(u => u.Email == "cliente@belletor.test").Pin = "0000";
            }
            session.Restart();
            // With the stored PIN now wrong, the restart ends signed out on the home page.
            Assert.Contains("(HomePage)", session.Screen);
            Assert.False(Settings.Logeado);
        }

        [Theory]
        [InlineData("cliente@belletor.test", "1234")]
        [InlineData("promotor@belletor.test", "4321")]
        public async Task LogOutReturnsToTheHomePage(string email, string pin)
        {
            await using var session = await Session.StartAsync();
            LogIn(session, email, pin);
            // The token is read before logging out, so the test can check afterwards that the
            // server dropped it from Sessions.
            var token = Settings.Token;

            session.Run($"tap {session.Number("CERRAR SESIÓN")}");
            // Logging out first asks for confirmation, and ok confirms it.
            Assert.Contains("-- alert: Cerrar Sesión", session.Screen);
            session.Run("ok");

            Assert.Contains("(HomePage)", session.Screen);
            Assert.False(Settings.Logeado);
            Assert.DoesNotContain(token, session.Server.Sessions.Keys);
        }
    }
}
