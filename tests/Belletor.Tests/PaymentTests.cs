// Tests: buying airtime and paying a service, and their refusals.
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace Belletor.Tests
{
    /// <summary>
    /// Each test signs in as the client and opens one product tile.
    /// </summary>
    public class PaymentTests
    {
        static async Task<Session> OpenAsync(string product)
        {
            var session = await Session.StartAsync();
            session.LogIn("cliente@belletor.test", "1234");
            // Taps the first numbered screen line that contains the product's name.
            session.Run($"tap {session.Number(product)}");
            return session;
        }

        /// <summary>Airtime: the other number typed by hand, the carrier and amount picked, then the summary.</summary>
        static void Airtime(Session session, string telefono)
        {
            // The own-number checkbox is toggled first. The entry right after the Teléfono label
            // then takes the typed number.
            session.Run($"check {session.Number("Recargar a mi teléfono")}");
            session.Run($"type {session.Number("Teléfono") + 1} {telefono}");
            // The combo's item 3 is the carrier that the recorded movement's concept later reads
            // as MOVISTAR.
            session.Run($"pick {session.Number("combo:")} 3");
            session.Run($"check {session.Number("$200")}");
            session.Run($"tap {session.Number("Continuar")}");
        }

        static void Pin(Session session, string pin)
        {
            // Callers open the PIN pop-up first. ACEPTAR then sends the request with the typed
            // PIN.
            session.Run($"type {session.Number("entry \"PIN\"")} {pin}");
            session.Run($"tap {session.Number("button: ACEPTAR")}");
        }

        [Fact]
        public async Task AirtimeTopsUpTheChosenNumberAndAddsAMovement()
        {
            await using var session = await OpenAsync("Tiempo Aire");
            Assert.Contains("entry \"\": \"+52 551 234 5678\"", session.Screen); // the own phone, from RegistroDatosPersonales

            Airtime(session, "5598765432");
            // A total of 205 is the 200 top-up plus the 5 commission that the movement records.
            Assert.Matches(@"Total: \D*205\.00", session.Screen);
            session.Run($"check {session.Number("Acepto la orden de pago")}");
            session.Run($"tap {session.Number("button: Solicitar")}");
            Pin(session, "1234");
            Assert.Contains("Tu recarga de Tiempo Aire se realizó con éxito.", session.Screen);
            session.Run("ok");

            Assert.Contains("(InicioPage)", session.Screen);
            var movement = session.Server.Movements.Last();
            Assert.Equal(("Tiempo aire MOVISTAR 5598765432", 200m, 5m), (movement.Concepto, movement.Monto, movement.Comision));
        }

        [Fact]
        public async Task ServicePaymentChargesAmountAndCommission()
        {
            await using var session = await OpenAsync("Pago de Servicios");

            // The +1 targets the entry right after each label.
            session.Run($"type {session.Number("] Servicio") + 1} CFE");
            session.Run($"type {session.Number("Referencia") + 1} 0123456789");
            session.Run($"type {session.Number("Monto") + 1} 350");
            session.Run($"tap {session.Number("button: Pagar")}");
            Pin(session, "1234");
            Assert.Contains("Tu pago de servicio se realizó con éxito.", session.Screen);
            session.Run("ok");

            var movement = session.Server.Movements.Last();
            Assert.Equal(("Pago de servicio CFE (referencia 0123456789)", 350m, 10m), (movement.Concepto, movement.Monto, movement.Comision));
        }

        [Fact]
        public async Task AMissingNumberOrReferenceChargesNothing()
        {
            await using var session = await OpenAsync("Tiempo Aire");
            Airtime(session, "5598765432");
            session.Run($"check {session.Number("Acepto la orden de pago")}");
            session.Run($"check {session.Number("Recargar a mi teléfono")}");
            session.Run($"check {session.Number("Recargar a mi teléfono")}"); // on and off: the number is cleared
            session.Run($"tap {session.Number("button: Solicitar")}");
            Pin(session, "1234");
            // With the number cleared, the server refuses the top-up after the PIN is sent.
            Assert.Contains("Debes ingresar un telefono", session.Screen);
            session.Run("ok");

            session.Run("back"); // the PIN pop-up
            session.Run("back");
            session.Run($"tap {session.Number("Pago de Servicios")}");
            session.Run($"type {session.Number("] Servicio") + 1} CFE");
            // Referencia is left empty this time, so the payment is refused too.
            session.Run($"type {session.Number("Monto") + 1} 350");
            session.Run($"tap {session.Number("button: Pagar")}");
            Pin(session, "1234");
            Assert.Contains("Debes ingresar la referencia", session.Screen);
            session.Run("ok");
            Assert.Equal(4, session.Server.Movements.Count); // the seeded ones
        }
    }
}
