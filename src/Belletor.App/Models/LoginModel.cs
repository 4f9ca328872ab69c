/*
 * Signs the user in and out against the API and keeps the resulting session in Settings.
 * AutenticarUsuarioAsync posts the credentials together with device details. On success it copies
 * the token and the profile, branding and bank fields into Settings, and ModelBase later reads
 * that token for its bearer header. LogOutAsync posts the stored token and a device id to the
 * logout endpoint, then clears the token and the login flag. Both methods report HTTP and network
 * failures through the returned RootObject.
 */
using Belletor.App.Entities;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Plugin.DeviceInfo;

namespace Belletor.App.Models
{
    public class LoginModel
    {
        const string ApiController = "Authenticate/login";

        /// <summary>
        /// modalidad is sent as idRole and, on success, stored as Settings.Modalidad. The returned
        /// RootObject never carries data, and on success it is left as constructed. Callers
        /// therefore check Error and read the session from Settings.
        /// </summary>
        public async Task<RootObject<int>> AutenticarUsuarioAsync(string userName, string password, long idHolder, int modalidad)
        {
            // The credentials are saved before the request is made, so they remain in Settings
            // whether or not the login succeeds.
            Settings.User = userName;
            Settings.Password = password;

            var res = new RootObject<int>();

            // Unlike the ModelBase calls, this client sets no Authorization or Accept-Language
            // header.
            using var httpClient = new HttpClient();
            var parameters = new
            {
                user = userName,
                password = password,
                idHolder = idHolder,
                devicePlatform = Settings.Platform,
                deviceToken = Settings.RegistrationId,
                deviceId = Settings.DeviceId,
                devicePhoneModel = DeviceInfo.Model,
                devicePhoneVersion = DeviceInfo.VersionString,
                idRole = modalidad
            };

            var jsonSettings = new JsonSerializerSettings()
            {
                DateTimeZoneHandling = DateTimeZoneHandling.Local
            };

            var jsonReq = JsonConvert.SerializeObject(parameters, Formatting.Indented, jsonSettings);

            try
            {
                var stringContent = new StringContent(jsonReq, Encoding.UTF8, "application/json");
                var uri = new Uri(Settings.ApiUri + ApiController);
                var response = await httpClient.PostAsync(uri, stringContent);

                // Any non-success status, server errors included, is reported as an invalid email
                // or password and marks the session as logged out.
                if (response.IsSuccessStatusCode)
                {
                    // The body is read as a TokenResult, not a RootObject. A null result leaves
                    // the session untouched and still returns without an error.
                    var token = JsonConvert.DeserializeObject<TokenResult>(await response.Content.ReadAsStringAsync());

                    if (token != null)
                    {
                        Settings.Token = token.AccessToken;
                        Settings.FechaExpiracionToken = token.Expires;
                        Settings.Logeado = true;
                        Settings.NombreUser = token.NombreCompleto;
                        Settings.Empresa = token.Empresa;
                        Settings.Correo = token.Correo;
                        Settings.Banco = token.Banco;
                        Settings.Cuenta = token.Cuenta;
                        Settings.ProfilePicture = token.ProfilePicture;
                        Settings.Logo = token.HolderLogo;
                        Settings.Modalidad = modalidad;
                        // Settings.IdHolder takes the server's IdHolder, not the idHolder
                        // argument. Both ids are stored as strings.
                        Settings.IdUser = token.IdUser.ToString();
                        Settings.IdHolder = token.IdHolder.ToString();

                        Settings.ColorPrimario = token.ColorPrimario;
                        Settings.ColorSecundario = token.ColorSecundario;

                    }
                }
                else
                {
                    res.Error = true;
                    res.ErrorDescription = "El correo o la contraseña no son válidos.";
                    Settings.Logeado = false;
                }
            }
            catch (Exception ex)
            {
                res.Error = true;
                // The full exception text, inner exceptions included, is searched for these two
                // network status names. A wrapped connection or DNS failure therefore still gets
                // the no-connection message, and anything else shows the exception's own message.
                res.ErrorDescription = ex.ToString().Contains("ConnectFailure") || ex.ToString().Contains("NameResolutionFailure")
                    ? "No se encontró una conexión a internet disponible."
                    : ex.Message;
                Settings.Logeado = false;
            }

            return res;
        }

        /// <summary>
        /// The token and login flag are cleared after any HTTP response, success or not. An
        /// exception leaves them as they were.
        /// </summary>
        public async Task<RootObject<bool>> LogOutAsync()
        {
            var res = new RootObject<bool>();
            using var httpClient = new HttpClient();
            httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", Settings.Token);

            try
            {
                var uriStringFormat = Settings.ApiUri + "Authenticate/logout?deviceId={0}";
                // The device id here comes from CrossDeviceInfo, while login sends
                // Settings.DeviceId.
                var uriString = string.Format(uriStringFormat, CrossDeviceInfo.Current.Id);
                var response = await httpClient.PostAsync(uriString, null);

                if (response.IsSuccessStatusCode)
                {
                    // On success, the server's own RootObject<bool> replaces the local result.
                    res = JsonConvert.DeserializeObject<RootObject<bool>>(await response.Content.ReadAsStringAsync());
                }
                else
                {
                    res.Error = true;
                    res.ErrorDescription = "Hubo un problema al realizar el registro. Vuelva a intentarlo más tarde.";
                }

                Settings.Token = string.Empty;
                Settings.Logeado = false;
                // Modalidad falls back to Cliente until the next successful login sets it again.
                Settings.Modalidad = (int)Modalidad.Cliente;
            }
            catch (Exception ex)
            {
                res.Error = true;
                res.ErrorDescription = ex.ToString().Contains("ConnectFailure") || ex.ToString().Contains("NameResolutionFailure")
                    ? "No se encontró una conexión a internet disponible."
                    : ex.Message;
            }

            return res;
        }
    }
}
