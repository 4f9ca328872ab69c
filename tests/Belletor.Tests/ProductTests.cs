// Tests: the client's home, opening a product, payroll-advance and traditional transfers, and their refusals.
using System;
using System.Linq;
using System.Threading.Tasks;
using BelletorApi;
using Xunit;

namespace Belletor.Tests
{
    /// <summary>
    /// Every test starts from the client's home with a fresh server and app.
    /// </summary>
    public class ProductTests
    {
        static async Task<Session> ClientHomeAsync()
        {
            var session = await Session.StartAsync();
            session.LogIn("cliente@belletor.test", "1234");
            return session;
        }

        /// <summary>From the summary: accept the order, open the PIN pop-up, type the PIN and send.</summary>
        static void Request(Session session, string pin)
        {
            // Call this only on a product's summary page. It accepts the order, opens the PIN
            // pop-up with Solicitar, types the PIN and sends it.
            session.Run($"tap {session.Number("Acepto la orden de pago")}");
            session.Run($"tap {session.Number("button: Solicitar")}");
            session.Run($"type {session.Number("entry \"PIN\"")} {pin}");
            session.Run($"tap {session.Number("button: ACEPTAR")}");
        }

        [Fact]
        public async Task HomeShowsTheHeaderAndTheClientsProducts()
        {
            await using var session = await ClientHomeAsync();

            Assert.Contains("tab: Inicio (current)", session.Screen);
            Assert.Contains("Ana López Martínez", session.Screen);
            Assert.Contains("Cuenta: 072180001234567891", session.Screen);
            Assert.Contains("list: 4 items", session.Screen);
            Assert.Contains("item: (ic_tiempo_aire_w.png) | Tiempo Aire", session.Screen);
        }

        [Fact]
        public async Task PayrollAdvanceTransfersAndLowersWhatIsAvailable()
        {
            await using var session = await ClientHomeAsync();
            session.Run($"tap {session.Number("Adelanto de Nómina")}");
            Assert.Contains("(TransferenciaPage)", session.Screen);
            Assert.Matches(@"Monto máximo: \D*3,520\.00", session.Screen); // 600 a day × 15 days × 0.5, less 945 in process and the 35 commission

            // The amount entry is the first entry with an empty label.
            session.Run($"type {session.Number("entry \"\"")} 1000");
            session.Run($"tap {session.Number("Continuar")}");
            // A total of 1,035 is the 1,000 typed plus the 35 commission.
            Assert.Matches(@"Total: \D*1,035\.00", session.Screen);
            session.Run($"tap {session.Number("Ver Pagaré")}");
            Assert.Matches(@"web: .*%2Ffiles%2Fpagare-\w+\.pdf", session.Screen);
            session.Run("back");
            Request(session, "1234");
            Assert.Contains("-- alert: Correcto", session.Screen);
            session.Run("ok");

            Assert.Contains("(InicioPage)", session.Screen);
            var movement = session.Server.Movements.Last();
            // Estatus 1 is the state that Finanzas later shows as En Proceso.
            Assert.Equal((1000m, 35m, 1), (movement.Monto, movement.Comision, movement.Estatus));
            session.Run($"tap {session.Number("Adelanto de Nómina")}");
            // The maximum falls to 2,485 = 3,520 − 1,035, so both the amount and the commission
            // are taken from what is available.
            Assert.Matches(@"Monto máximo: \D*2,485\.00", session.Screen);
            session.Run("back");
            session.Run($"tap {session.Number("tab: Finanzas")}");
            Assert.Matches(@"item: Transferencia Adelanto de Nómina \| \D*1,000\.00 \+ \D*35\.00 .*\| En Proceso", session.Screen);
        }

        [Fact]
        public async Task TraditionalTransferTakesThePeriodicPaymentOverTheTerm()
        {
            await using var session = await ClientHomeAsync();
            session.Run($"tap {session.Number("Crédito Tradicional")}");
            Assert.Contains("(TransferenciaTradicionalPage)", session.Screen);

            session.Run($"type {session.Number("Pago por periodo")+1} 500");
            session.Run($"type {session.Number("Plazos (de")+1} 4");
            // The total is the periodic payment times the number of periods: 500 × 4 = 2,000.
            Assert.Matches(@"Monto total: \D*2,000\.00", session.Screen);
            session.Run($"tap {session.Number("Continuar")}");
            Assert.Matches(@"Comisión: \D*50\.00", session.Screen); // 2.5 %
            Request(session, "1234");
            session.Run("ok");

            var movement = session.Server.Movements.Last();
            Assert.Equal((2000m, 50m), (movement.Monto, movement.Comision));
        }

        [Fact]
        public async Task RefusalsShowTheServersReasonAndMoveNothing()
        {
            await using var session = await ClientHomeAsync();
            session.Run($"tap {session.Number("Adelanto de Nómina")}");

            // 3,521 is one over the 3,520 maximum. The refusal quotes 3,555, which is what is
            // available before the 35 commission (3,555 − 35 = 3,520).
            session.Run($"type {session.Number("entry \"\"")} 3521");
            session.Run($"tap {session.Number("Continuar")}");
            Assert.Matches(@"El monto más la comisión supera tu disponible de \D*3,555\.00\.", session.Screen);
            session.Run("ok");

            session.Run($"type {session.Number("entry \"\"")} 100");
            session.Run($"tap {session.Number("Continuar")}");
            // A wrong PIN is refused by the server, and no movement is added.
            Request(session, "9999");
            Assert.Contains("El PIN de seguridad no es correcto.", session.Screen);
            session.Run("ok");
            Assert.Equal(4, session.Server.Movements.Count); // the seeded ones

            // With what is available below a product's minimum, the product does not open.
            lock (session.Server.Gate)
            {
                // A further 3,505 in process leaves 3,555 − 3,505 = 50 available, which is below
                // the traditional credit's minimum.
                session.Server.Movements.Add(new Movement { IdUser = 1, IdHolder = 1, Monto = 3505, Estatus = 1, Fecha = DateTime.Now });
            }
            session.Run("back");
            session.Run($"tap {session.Number("Crédito Tradicional")}");
            Assert.Matches(@"Tu disponible de \D*50\.00 no alcanza el monto mínimo de Crédito Tradicional\.", session.Screen);
            session.Run("ok");
            Assert.Contains("(InicioPage)", session.Screen);
        }
    }
}
