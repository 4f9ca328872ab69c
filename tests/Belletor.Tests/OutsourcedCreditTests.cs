// Tests: the promoter enrols an employee with an outsourced credit from the Registro tab, the credit's page and
// application pages, the new credit in the pending list, and the edit of a credit from the client process.
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using BelletorApi;
using Xunit;
using static Belletor.Tests.EnrolmentTests;

namespace Belletor.Tests
{
    /// <summary>
    /// Every test starts its own Session and signs in as the promoter. The helpers chain:
    /// EnrolAsync leaves the Registro tab with an RFC looked up, ToCreditAsync carries on from
    /// there to the credit page, and Accept finishes that page.
    /// </summary>
    public class OutsourcedCreditTests
    {
        /// <summary>The promoter's Registro tab with the RFC looked up.</summary>
        static async Task<Session> EnrolAsync(string rfc)
        {
            // Starts a fresh server and app, then signs in as the promoter and searches the RFC.
            // The caller owns the returned session and must dispose it.
            var session = await Session.StartAsync();
            session.LogIn("promotor@belletor.test", "4321");
            Tap(session, "tab: Registro");
            Type(session, "Ingresa tu R.F.C.", rfc, 0);
            Tap(session, "Buscar");
            return session;
        }

        /// <summary>Pedro's steps that the holder's promoter flags ask for, up to the credit page.</summary>
        static async Task<Session> ToCreditAsync()
        {
            // This RFC belongs to the seeded employee that the first test shows reaching Registrar
            // Cliente. The steps follow in the order the app shows them: data check, e-mail, phone
            // code, then INE photos.
            var s = await EnrolAsync("GOPP920315HM4");
            Tap(s, "button: Sí");
            Tap(s, "Siguiente");
            Type(s, "Ingresa el correo", "pedro@belletor.test");
            Type(s, "Confirma el correo", "pedro@belletor.test");
            Tap(s, "Enviar correo");
            Tap(s, "Siguiente");
            Type(s, "10 dígitos", "5512340000", 0);
            Tap(s, "Enviar código");
            // The code is read from the last message in the server's outbox, taking the six digits
            // just before the message's final period. A message that does not end that way gives
            // an empty match, so an empty code is typed.
            Type(s, "Ingresa el código", Regex.Match(s.Server.Outbox.Last(), @"(\d{6})\.$").Groups[1].Value);
            Tap(s, "Siguiente");
            Photo(s, "(ine.png)");
            Photo(s, "(ine_back.png)");
            Tap(s, "Siguiente");
            // How many photo pages come before the credit page depends on the holder's promoter
            // flags. The loop therefore takes photos until the credit page's marker appears, not a
            // fixed number of times.
            while (!s.Screen.Contains("(CreditoTercerizadoPage)"))
            {
                Photo(s, "(camera.png)");
                Tap(s, "Siguiente");
            }
            return s;
        }

        /// <summary>The credit page's summary (POST Comision), its payment order accepted, then Continuar.</summary>
        static void Accept(Session s)
        {
            // Call this only on the credit page. Siguiente opens the summary, the payment order is
            // accepted there, and then Continuar is tapped, in that order.
            Tap(s, "Siguiente");
            Tap(s, "Acepto la orden de pago");
            Tap(s, "Continuar");
        }

        /// <summary>
        /// Single fails the test if the seed holds no credit with this id, or more than one.
        /// </summary>
        static PromoterCredit Credit(Session s, long id) => s.Server.Seed.PromoterCredits.Single(c => c.IdCredito == id);

        [Fact]
        public async Task RegistroTabLooksUpTheEmployeeAndFollowsThePromotersSteps()
        {
            // An RFC with no employee is answered with an alert. After "ok" dismisses it, the same
            // field is reused for the real RFC.
            await using var session = await EnrolAsync("XAXX010101000");
            Assert.Contains("No se encontró un empleado con el RFC XAXX010101000.", session.Screen);
            session.Run("ok");
            Type(session, "Ingresa tu R.F.C.", "GOPP920315HM4", 0);
            Tap(session, "Buscar");

            Assert.Contains("Registrar Cliente", session.Screen);
            Tap(session, "button: Sí");
            Assert.Contains("(ValidacionDatosPage)", session.Screen);
            Tap(session, "Siguiente");
            Assert.Contains("(CorreoPage)", session.Screen);
            var membership = session.Server.Seed.Employees.Single(e => e.User.Id == 201).Membership;
            Assert.Equal(3, (int)membership.Configuracion["validacionDatos"]);
        }

        [Fact]
        public async Task CreditTermSliderRecomputesTheAmountThenSummaryAndPagare()
        {
            await using var session = await ToCreditAsync();
            Assert.Contains("Monto disponible", session.Screen);
            Assert.Contains("slider: 12 (2 a 12)", session.Screen);
            Assert.Contains("$1,200.00", session.Screen);

            // The slider's element number is read from the current screen, and the slider is moved
            // from 12 to 6. The amount follows the slider at 100 per period: 1,200 at 12 and 600
            // at 6. Typing 300 per period then gives 300 × 6 = 1,800.
            session.Run($"slide {session.Number("slider:")} 6");
            Assert.Contains("$600.00", session.Screen);
            Type(session, "Pago por periodo", "300");
            Assert.Contains("$1,800.00", session.Screen);
            Tap(session, "Siguiente");
            // The commission on the summary, 54, is 3 % of the 1,800 total.
            Assert.Contains("Comisión: $54.00", session.Screen);
            Tap(session, "Ver Pagaré");
            // The pagaré opens as a web view whose URL carries the file path percent-encoded.
            // "back" returns to the summary so the order can be accepted.
            Assert.Matches("web: .*%2Ffiles%2Fpagare-.*\\.pdf", session.Screen);
            session.Run("back");
            Tap(session, "Acepto la orden de pago");
            Tap(session, "Continuar");

            Assert.Contains("(SolicitudCreditoPage)", session.Screen);
        }

        [Fact]
        public async Task ApplicationPagesThenFinishShowTheNewCreditPendingAndNoPageIsRefused()
        {
            await using var session = await ToCreditAsync();
            Accept(session);
            Tap(session, "Siguiente");
            // Siguiente with no photo taken is refused by an alert, and the page stays open.
            Assert.Contains("Debes tomar una foto de la solicitud de crédito para continuar.", session.Screen);
            session.Run("ok");
            for (var i = 0; i < 3; i++) Photo(session, "(camera.png)");
            // After three photos the list shows four items, one more than the number of photos.
            Assert.Contains("list: 4 items", session.Screen);
            session.Run($"tap {session.Number("item: (picture)")}");
            Tap(session, "button: ");
            session.Run($"tap {session.Number("item: (picture)")}");
            session.Run($"tap {session.Number("button: ") + 1}");
            // Opening a picture and tapping a button in it, done twice, ends with one picture
            // fewer.
            Assert.Contains("list: 3 items", session.Screen);
            Tap(session, "Siguiente");

            Assert.Contains("Ya terminaste el registro", session.Screen);
            Assert.Contains("- Solicitud de Credito.", session.Screen);
            session.Run("ok");
            Assert.Contains("(CreditosPendientesPage)", session.Screen);
            Assert.Matches("item: .*Pedro González Pérez.*1024", session.Screen);
            // The new credit keeps the 1,200 over 12 that the slider opened with, because Accept
            // leaves the slider untouched.
            Assert.Equal((1200m, 12), (Credit(session, 1024).Monto, Credit(session, 1024).Plazo));
            var membership = session.Server.Seed.Employees.Single(e => e.User.Id == 201).Membership;
            // Stored application documents are found by their key: this membership plus a name
            // starting with solicitudCredito. Two are stored here.
            Assert.Equal(2, session.Server.Documents.Keys.Count(k => k.Item1 == membership && k.Item2.StartsWith("solicitudCredito")));
            // Finishing notifies user 2 with the new credit's id as its JSON parameters.
            Assert.Contains(session.Server.Notifications, n => n.IdUser == 2 && n.Parameters == "{\"IdCredito\":1024}");

            // The new credit's client process opens the stored application (GET) and saves it changed (PUT).
            Tap(session, "| 1024 |");
            Tap(session, "Solicitud de Crédito");
            Assert.Contains("list: 3 items", session.Screen);
            session.Run($"tap {session.Number("button: ") + 1}");
            Tap(session, "Guardar");
            Assert.Contains("La solicitud se guardo correctamente", session.Screen);
            // After one entry is removed and the application saved, a single stored document is
            // left. Saving replaces the earlier documents rather than adding to them.
            Assert.Single(session.Server.Documents.Keys, k => k.Item1 == membership && k.Item2.StartsWith("solicitudCredito"));
        }

        [Fact]
        public async Task CreditOpensReadOnlyAndAChangedSalaryOpensItToEdit()
        {
            await using var session = await Session.StartAsync();
            session.LogIn("promotor@belletor.test", "4321");
            Tap(session, "Créditos pendientes");
            Tap(session, "| 1001 |");
            Tap(session, "tap: Crédito");
            // Credit 1001 opens read-only: its slider is disabled and there is no Siguiente.
            Assert.Contains("slider: 6 (2 a 12) (disabled)", session.Screen);
            Assert.Contains("$3,000.00", session.Screen);
            Assert.DoesNotContain("Siguiente", session.Screen);
            session.Run("back");

            Tap(session, "Datos Personales");
            // Saving a new daily salary of 600 brings up two alerts. The second asks for the
            // credit data again and leaves the slider enabled.
            Type(session, "Sueldo Diario", "600");
            Tap(session, "Guardar");
            session.Run("ok");
            Assert.Contains("Es necesario que vuelvas a ingresar los datos del crédito.", session.Screen);
            session.Run("ok");
            // Moving the slider to 8 stores 4,000, which is 500 per period, the same rate as the
            // 3,000 over 6 it opened with.
            session.Run($"slide {session.Number("slider:")} 8");
            Accept(session);

            Assert.Contains("(ProcesoClientePage)", session.Screen);
            Assert.Equal((4000m, 8), (Credit(session, 1001).Monto, Credit(session, 1001).Plazo));
        }
    }
}
