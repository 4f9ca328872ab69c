// Tests' helper: the stand-in server in-process on a free loopback port, fresh preferences, and the app on the stand-in phone.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using BelletorApi;
using Microsoft.AspNetCore.Builder;
using PhoneHost;
using Xunit;

// The app keeps static state (Application.Current, settings named by one environment variable): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Belletor.Tests
{
    public sealed class Session : IAsyncDisposable
    {
        WebApplication server;
        string preferences;

        public Phone Phone { get; private set; }

        /// <summary>The last screen the phone showed.</summary>
        public string Screen { get; private set; }

        /// <summary>Starts the server, then the app signed out (no preferences yet).</summary>
        public static async Task<Session> StartAsync(string seedPath = null)
        {
            var session = new Session { server = await ApiServer.StartAsync("http://127.0.0.1:0", seedPath) };
            session.preferences = Path.Combine(Path.GetTempPath(), $"belletor-test-{Guid.NewGuid():N}.json");
            Environment.SetEnvironmentVariable("BELLETOR_PREFERENCES", session.preferences);
            Environment.SetEnvironmentVariable("BELLETOR_API_URI", session.server.Urls.First());
            session.Phone = Phone.Start();
            session.Screen = session.Phone.Screen;
            return session;
        }

        /// <summary>The server's state: what it holds and what it "sent".</summary>
        public ApiState Server => (ApiState)server.Services.GetService(typeof(ApiState));

        /// <summary>Quits the phone and starts it again with the same preferences.</summary>
        public void Restart()
        {
            Phone.Dispose();
            Phone = Phone.Start();
            Screen = Phone.Screen;
        }

        /// <summary>Runs one phone command and answers the screen after it.</summary>
        public string Run(string command) => Screen = Phone.Run(command);

        /// <summary>Logs in from the home page; the tabs open on their first tab.</summary>
        public void LogIn(string email, string pin)
        {
            Run($"tap {Number("INICIAR SESIÓN")}");
            Run($"type {Number("Correo Electrónico")} {email}");
            Run($"type {Number("Pin de seguridad")} {pin}");
            Run($"tap {Number("button: INICIAR SESIÓN")}");
        }

        /// <summary>The number of the first element on the screen whose line contains this text.</summary>
        public int Number(string text)
        {
            var line = Screen.Split('\n').FirstOrDefault(l => l.StartsWith("[") && l.Contains(text));
            Assert.True(line != null, $"\"{text}\" is not on the screen:\n{Screen}");
            return int.Parse(Regex.Match(line, @"^\[(\d+)\]").Groups[1].Value);
        }

        public async ValueTask DisposeAsync()
        {
            Phone?.Dispose();
            await server.StopAsync();
            await server.DisposeAsync();
            File.Delete(preferences);
        }
    }
}
