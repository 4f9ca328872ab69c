using System;
using System.IO;

namespace Belletor.App.Services
{
    /// <summary>
    /// Local register of errors: each entry is one line appended to a log file in the app's data
    /// folder, so it stays on the device.
    /// </summary>
    public static class RegisterService
    {
        public static void CreateRegister(string descripcion, string origen, int tipo)
        {
            var archivo = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "register.log");
            File.AppendAllText(archivo, $"{DateTime.Now:O}\t{tipo}\t{origen}\t{descripcion.Replace(Environment.NewLine, " ")}{Environment.NewLine}");
        }
    }
}
