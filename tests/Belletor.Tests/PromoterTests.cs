// Tests: the promoter's home, pending credits, client process, history and credit detail, commissions.
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace Belletor.Tests
{
    /// <summary>
    /// Every test signs in as the promoter from a fresh server and app.
    /// </summary>
    public class PromoterTests
    {
        static async Task<Session> StartAsPromoterAsync()
        {
            var session = await Session.StartAsync();
            session.LogIn("promotor@belletor.test", "4321");
            return session;
        }

        [Fact]
        public async Task HomeIsTheFirstTabWithThePromotersDataAndTiles()
        {
            await using var session = await StartAsPromoterAsync();

            Assert.Contains("tab: Inicio (current)", session.Screen);
            Assert.Contains("Jorge Ramírez Soto", session.Screen);
            Assert.Contains("Cuenta: 012180009876543210", session.Screen);
            Assert.Contains("tap: Créditos pendientes", session.Screen);
            Assert.Contains("tap: Comisiones", session.Screen);
            Assert.Contains("tap: Historial", session.Screen);
        }

        [Fact]
        public async Task PendingCreditsPageSearchAndOpenTheClientProcess()
        {
            await using var session = await StartAsPromoterAsync();

            session.Run($"tap {session.Number("Créditos pendientes")}");
            // The list loads 20 at a time, so credit 1021 is only reached with "more", which
            // brings the list to 23.
            Assert.Contains("list: 20 items", session.Screen);
            Assert.DoesNotContain("| 1021 |", session.Screen);
            session.Run($"more {session.Number("list:")}");
            Assert.Contains("list: 23 items", session.Screen);
            // Credit 905 belongs to the history, so it never shows among the pending credits.
            Assert.DoesNotContain("| 905 |", session.Screen);

            // The first plain button opens the search. The element right after the search entry
            // runs it.
            session.Run($"tap {session.Number("button: ")}");
            // An RFC fragment typed into the name search narrows the list to the three credits of
            // the one client.
            session.Run($"type {session.Number("Buscar por Nombre")} GOPM920708");
            session.Run($"tap {session.Number("Buscar por Nombre") + 1}");
            Assert.Contains("list: 3 items", session.Screen);
            Assert.All(session.Screen.Split('\n').Where(l => l.Contains("item:")), l => Assert.Contains("María González Pérez", l));

            session.Run($"tap {session.Number("| 1010 |")}");
            Assert.Contains("(ProcesoClientePage)", session.Screen);
        }

        [Fact]
        public async Task ClientProcessPaintsStepsOpensThemAndSendsToReview()
        {
            await using var session = await StartAsPromoterAsync();
            session.Run($"tap {session.Number("Créditos pendientes")}");

            // Roberto's INE was rejected: the credit stays with the promoter.
            session.Run($"tap {session.Number("| 1003 |")}");
            Assert.Contains("tap: INE | Incorrecto", session.Screen);
            session.Run($"tap {session.Number("ENVIAR A REVISIÓN")}");
            // The refusal names each step that is not validated, and the credit stays in the
            // pending list.
            Assert.Contains("Faltan pasos por completar: Ine.", session.Screen);
            session.Run("ok");
            session.Run("back");

            session.Run($"tap {session.Number("| 1001 |")}");
            Assert.Contains("tap: Datos Personales | Validado", session.Screen);
            Assert.Contains("tap: Crédito | Validado", session.Screen);
            session.Run($"tap {session.Number("Datos Personales")}");
            Assert.Contains("(DatosPersonalesPage)", session.Screen);
            session.Run("back");

            session.Run($"tap {session.Number("ENVIAR A REVISIÓN")}");
            // Credit 1001, with its steps validated, is sent to review.
            Assert.Contains("El crédito se envío a revisión correctamente.", session.Screen);
            session.Run("ok");
            var notification = session.Server.Notifications.Last();
            // Sending creates a notification for user 2 that opens CreditoPendiente with the
            // credit's id.
            Assert.Equal(("CreditoPendiente", "{\"IdCredito\":1001}", 2L), (notification.PageToOpen, notification.Parameters, notification.IdUser));

            session.Run("back");
            session.Run("back");
            session.Run($"tap {session.Number("Créditos pendientes")}");
            // Once sent, 1001 leaves the pending list, while 1002 stays.
            Assert.DoesNotContain("| 1001 |", session.Screen);
            Assert.Contains("| 1002 |", session.Screen);
        }

        [Fact]
        public async Task HistoryPagesSearchesAndOpensTheCreditDetail()
        {
            await using var session = await StartAsPromoterAsync();

            session.Run($"tap {session.Number("Historial")}");
            // The history's first page lists finished credits such as 901, and pending ones like
            // 1001 are absent.
            Assert.Contains("item: Carlos Hernández Ruiz | 901 | viernes, 20 de noviembre de 2026 | Aceptado", session.Screen);
            Assert.DoesNotContain("| 1001 |", session.Screen);
            session.Run($"more {session.Number("list:")}");
            Assert.Contains("list: 22 items", session.Screen);

            session.Run($"tap {session.Number("button: ")}");
            session.Run($"type {session.Number("Buscar por Nombre")} Ramos");
            session.Run($"tap {session.Number("Buscar por Nombre") + 1}");
            // Searching by surname narrows the history to three credits, one of which is then
            // opened.
            Assert.Contains("list: 3 items", session.Screen);

            session.Run($"tap {session.Number("| 905 |")}");
            Assert.Contains("(DetalleCreditoPage)", session.Screen);
            Assert.Contains("Miguel Ramos Castro", session.Screen);
            Assert.Contains("12 Mensualidades", session.Screen);
            Assert.Contains("RFC: RACM950511PL8", session.Screen);
        }

        [Fact]
        public async Task CommissionsFilterPageAndShowTheirStatus()
        {
            await using var session = await StartAsPromoterAsync();

            session.Run($"tap {session.Number("Comisiones")}");
            Assert.Contains("list: 20 items", session.Screen);
            session.Run($"more {session.Number("list:")}");
            Assert.Contains("list: 23 items", session.Screen);

            // The combo filters by status. Item 3 keeps the 12 completed commissions and item 2
            // the 11 others, together the 23 of the full list.
            session.Run($"pick {session.Number("combo:")} 3");
            Assert.Contains("list: 12 items", session.Screen);
            Assert.All(session.Screen.Split('\n').Where(l => l.Contains("item:")), l => Assert.EndsWith("| Completado | Completado", l));
            session.Run($"pick {session.Number("combo:")} 2");
            Assert.Contains("list: 11 items", session.Screen);
            Assert.DoesNotContain("| Completado", session.Screen);

            lock (session.Server.Gate)
            {
                // The commissions are cleared under the server's lock. The next pick reloads them
                // from the server and finds none.
                session.Server.Seed.PromoterCommissions.Clear();
            }
            session.Run($"pick {session.Number("combo:")} 1");
            Assert.Contains("No se encontró ningúna comision.", session.Screen);
        }
    }
}
