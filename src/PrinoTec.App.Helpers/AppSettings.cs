/*
 * Fills Settings with the API address, environment and application, and generates a device ID only
 * when none is stored yet.
 */
using Plugin.DeviceInfo;

namespace PrinoTec.App.Helpers
{
    using Belletor.App.Entities;

    public static class AppSettings
    {
        /// <summary>
        /// Inicializa la configuración de la aplicación
        /// </summary>
        public static void Init()
        {
            Settings.ApiUri = "https://203.0.113.10/";
            Settings.Ambiente = "prod";

            // Keeps a stored ID across calls, while a null, empty or whitespace ID is replaced.
            if (string.IsNullOrWhiteSpace(Settings.DeviceId))
            {
                Settings.DeviceId = CrossDeviceInfo.Current.GenerateAppId(true);
            }

            Settings.Aplicacion = Aplicacion.PrinoTec;
        }
    }
}
