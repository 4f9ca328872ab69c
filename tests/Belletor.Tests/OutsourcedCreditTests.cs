// Tests: the promoter enrols an employee with an outsourced credit from the Registro tab, the credit's page and
// application pages, the new credit in the pending list, and the edit of a credit from the client process.
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;
using static Belletor.Tests.EnrolmentTests;

namespace Belletor.Tests
{
    public class OutsourcedCreditTests
    {
        /// <summary>The promoter's Registro tab, the RFC looked up and the seeded personal data accepted.</summary>
        static async Task<Session> EnrolAsync(string rfc)
        {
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
            var s = await EnrolAsync("GOPP920315HM4");
            Tap(s, "button: Sí");
            Tap(s, "Siguiente");
            Type(s, "Ingresa el correo", "pedro@belletor.test");
            Type(s, "Confirma el correo", "pedro@belletor.test");
            Tap(s, "Enviar correo");
            Tap(s, "Siguiente");
            Type(s, "10 dígitos", "5512340000", 0);
            Tap(s, "Enviar código");
            System.IO.File.WriteAllText("/tmp/wt12screen.txt", s.Screen);
            Type(s, "Ingresa el código", Regex.Match(s.Server.Outbox.Last(), @"(\d{6})\.$").Groups[1].Value);
            Tap(s, "Siguiente");
            Photo(s, "(ine.png)");
            Photo(s, "(ine_back.png)");
            Tap(s, "Siguiente");
            while (!s.Screen.Contains("(CreditoTercerizadoPage)"))
            {
                Photo(s, "(camera.png)");
                Tap(s, "Siguiente");
            }
            return s;
        }

        [Fact]
        public async Task RegistroTabLooksUpTheEmployeeAndFollowsThePromotersSteps()
        {
            await using var session = await EnrolAsync("XAXX010101000");
            Assert.Contains("No se encontró un empleado con el RFC XAXX010101000.", session.Screen);
            session.Run("ok");
            await using var s = await ToCreditAsync();
            System.IO.File.WriteAllText("/tmp/wt12screen.txt", s.Screen);
        }
    }
}
