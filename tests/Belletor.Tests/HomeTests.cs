// Tests: the first job, the signed-out start on the home page.
using System.Threading.Tasks;
using Xunit;

namespace Belletor.Tests
{
    /// <summary>
    /// Checks that a fresh session, with nobody signed in, opens on the home page with its
    /// greeting, its account pitch and both the log-in and sign-up buttons.
    /// </summary>
    public class HomeTests
    {
        [Fact]
        public async Task SignedOutStartShowsTheHomePage()
        {
            await using var session = await Session.StartAsync();

            Assert.Contains("¡Hola!", session.Screen);
            Assert.Contains("Creando una cuenta de PrinoTec, estarás a un paso de:", session.Screen);
            Assert.Contains("button: INICIAR SESIÓN", session.Screen);
            Assert.Contains("button: REGÍSTRATE", session.Screen);
        }
    }
}
