// The stand-in phone's start: Belletor's settings as its platform project sets them, the app, then commands from standard input.
using System;
using Belletor.App.Entities;
using PrinoTec.App.Helpers;

namespace PhoneHost
{
    public sealed partial class Phone
    {
        /// <summary>Starts Belletor as its platform project would, its server at BELLETOR_API_URI (default http://127.0.0.1:5080/).</summary>
        public static Phone Start() => Start(() =>
        {
            AppSettings.Init();
            var uri = Environment.GetEnvironmentVariable("BELLETOR_API_URI");
            Settings.ApiUri = (string.IsNullOrWhiteSpace(uri) ? "http://127.0.0.1:5080/" : uri.Trim()).TrimEnd('/') + "/";
            return new Belletor.App.App();
        });
    }

    public static class Program
    {
        public static void Main()
        {
            var phone = Phone.Start();
            Console.WriteLine(phone.Screen);
            string line;
            while (phone.IsOn && (line = Console.ReadLine()) != null)
            {
                var screen = phone.Run(line);
                if (phone.IsOn) Console.WriteLine(screen);
            }
            phone.Dispose();
        }
    }
}
