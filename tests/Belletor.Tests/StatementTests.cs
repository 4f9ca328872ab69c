// Tests: the client's statement and movements, notifications, the signed contract and the about page.
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using BelletorApi;
using Xamarin.Forms;
using Xunit;

namespace Belletor.Tests
{
    /// <summary>
    /// Each test starts a fresh server and app, then signs in with the login helper from
    /// LoginTests.
    /// </summary>
    public class StatementTests
    {
        /// <summary>
        /// Taps the tab whose line reads "tab: " plus the title.
        /// </summary>
        static void Tab(Session session, string title) => session.Run($"tap {session.Number($"tab: {title}")}");

        [Fact]
        public async Task FinanzasShowsTheStatementAndAMovementsDocument()
        {
            await using var session = await Session.StartAsync();
            LoginTests.LogIn(session, "cliente@belletor.test", "1234");
            Tab(session, "Finanzas");

            // 600 a day, fortnightly: 4,500; in process and transferred movements (840 + 105) are taken from it.
            Assert.Matches(@"Quincenal\n.*\n.*4,500\.00\n.*\n.*3,555\.00\n.*\n.*945\.00", session.Screen);
            Assert.Contains("list: 4 items", session.Screen);
            // The movement's document opens through the Google Docs viewer, with the PDF's URL
            // percent-encoded as its url parameter.
            session.Run($"tap {session.Number("item: Adelanto de nómina")}");
            Assert.Matches(@"web: https://docs\.google\.com/gview\?embedded=true&url=http%3A%2F%2F\S+%2Ffiles%2Fmovimiento-4\.pdf", session.Screen);

            session.Run($"tap {session.Number("button: Atrás")}");
            // Atrás closes the viewer and the list shows again.
            Assert.DoesNotContain("web:", session.Screen);
        }

        [Fact]
        public async Task NewMovementsShowUpAndPageInTwenties()
        {
            await using var session = await Session.StartAsync();
            LoginTests.LogIn(session, "cliente@belletor.test", "1234");
            lock (session.Server.Gate)
            {
                // Twenty-one movements of 100 + 5 are added, a minute apart, so that Transferencia
                // 0 is the newest.
                for (var i = 0; i < 21; i++)
                    session.Server.Movements.Add(new Movement { Id = 100 + i, IdUser = 1, IdHolder = 1, IdProductoFinanciero = 2,
                        Fecha = DateTime.Now.AddMinutes(-i), Concepto = $"Transferencia {i}", Monto = 100, Comision = 5, Estatus = 1 });
            }
            Tab(session, "Finanzas");

            Assert.Contains("list: 20 items", session.Screen);
            Assert.Contains("item: Transferencia 0 |", session.Screen);
            Assert.Contains("1,350.00", session.Screen); // 3,555 - 21 x 105
            session.Run($"more {session.Number("list:")}");
            // A page holds 20 items. The first "more" shows all 25, which are the 21 added plus 4
            // others, and a second "more" adds nothing.
            Assert.Contains("list: 25 items", session.Screen);
            session.Run($"more {session.Number("list:")}");
            Assert.Contains("list: 25 items", session.Screen);
        }

        [Fact]
        public async Task AClientWithNoMovementsIsToldSo()
        {
            await using var session = await Session.StartAsync();
            LoginTests.LogIn(session, "multi@belletor.test", "1111");
            // This user has several holders. The holder is chosen by the number shown in
            // parentheses before its name.
            session.Run($"choose {Regex.Match(session.Screen, @"\((\d+)\) Industrias Belletor").Groups[1].Value}");
            Tab(session, "Finanzas");

            Assert.Contains("No se encontró ningún movimiento.", session.Screen);
            Assert.DoesNotContain("list:", session.Screen);
        }

        [Fact]
        public async Task APendingCreditNotificationOpensTheClientsProcess()
        {
            await using var session = await Session.StartAsync();
            LoginTests.LogIn(session, "promotor@belletor.test", "4321");
            Tab(session, "Notificaciones");

            // The promoter sees only the promoter's own two notifications.
            Assert.Contains("list: 2 items", session.Screen);
            Assert.DoesNotContain("Solicitud en proceso", session.Screen); // the client's
            session.Run($"tap {session.Number("item: Crédito pendiente")}");
            Assert.Contains("(ProcesoClientePage)", session.Screen);
        }

        [Fact]
        public async Task SettingsShowTheSignedContract()
        {
            await using var session = await Session.StartAsync();
            LoginTests.LogIn(session, "cliente@belletor.test", "1234");
            session.Run($"tap {session.Number("tap: Contrato")}");

            Assert.Contains("(ContratoConsultaPage)", session.Screen);
            Assert.Matches(@"web: https://docs\.google\.com/gview\?embedded=true&url=http%3A%2F%2F\S+%2Ffiles%2Fcontrato-1-1\.pdf", session.Screen);
        }

        [Fact]
        public async Task AboutShowsYearBrandAndLogo()
        {
            await using var session = await Session.StartAsync();
            LoginTests.LogIn(session, "cliente@belletor.test", "1234");
            session.Run($"tap {session.Number("tap: Acerca De...")}");

            Assert.Contains($"{DateTime.Now.Year} © PrinoTec", session.Screen);
            // The logo is checked on the page object itself: the current page of the
            // NavigationPage set as the app's main page. Its HolderLogo image must load from the
            // server's holder1.png file.
            var page = ((NavigationPage)session.Phone.App.MainPage).CurrentPage;
            Assert.EndsWith("/files/holder1.png", ((UriImageSource)page.FindByName<Image>("HolderLogo").Source).Uri.ToString());
        }
    }
}
