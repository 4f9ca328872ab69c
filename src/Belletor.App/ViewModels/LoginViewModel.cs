/*
 * Authenticates in two calls. UserHolderModel lists the holder/role pairs for the e-mail, and one
 * pair is chosen: the only one, or the one picked from an action sheet. LoginModel then checks the
 * password against that pair. Success and sign-up are reported to App with the "Ingresar" and
 * "Registrarse" messages, so later navigation does not happen here. With autologin, the saved
 * credentials are loaded and Login starts from the constructor without being awaited.
 */
using System.Linq;
using Belletor.App.Entities;
using Belletor.App.Models;
using Belletor.App.Views;
using Xamarin.Forms;

namespace Belletor.App.ViewModels
{
    /// <summary>
    /// Log in: looks up the holders and roles of the e-mail, lets the user pick one when there are
    /// several, and authenticates; on entering it tells App with the "Ingresar" message.
    /// </summary>
    public class LoginViewModel : BaseViewModel
    {
        string email;
        string password;

        public LoginViewModel(INavigation navigation, bool autologin)
        {
            Navigation = navigation;
            LoginCommand = new Command(Login);
            SignUpCommand = new Command(() => MessagingCenter.Send((App)Application.Current, "Registrarse"));
            ForgotPasswordCommand = new Command(ForgotPassword);

            if (autologin)
            {
                Email = Settings.Correo;
                Password = Settings.Password;
                Login();
            }
        }

        public string Email
        {
            get { return email; }
            set
            {
                email = value;
                OnPropertyChanged(nameof(Email));
            }
        }

        public string Password
        {
            get { return password; }
            set
            {
                password = value;
                OnPropertyChanged(nameof(Password));
            }
        }

        public Command LoginCommand { get; set; }
        public Command SignUpCommand { get; set; }
        public Command ForgotPasswordCommand { get; set; }

        /// <summary>
        /// The IsBusy check stops a second run while one is in progress, e.g. a tap during
        /// autologin.
        /// </summary>
        private async void Login()
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;

            var holders = await new UserHolderModel().GetAsync(Email?.Trim());
            // An empty or missing holder list counts as a failure and shows the server's
            // description.
            if (holders.Error || holders.Result == null || holders.Result.Count == 0)
            {
                IsBusy = false;
                await Application.Current.MainPage.DisplayAlert("Error", holders.ErrorDescription, "Ok");
                return;
            }

            var holder = holders.Result[0];
            if (holders.Result.Count > 1)
            {
                // Each option shows the holder name and its role id cast to Modalidad.
                var opciones = holders.Result.Select(x => $"{x.Holder} ({(Modalidad)x.IdRole})").ToArray();
                var opcion = await Application.Current.MainPage.DisplayActionSheet("Selecciona la empresa", "Cancelar", null, opciones);
                // Cancel or dismiss returns a text that is not among the options. IndexOf then
                // gives -1, ElementAtOrDefault gives null, and login stops without an alert. If
                // two options have the same text, the first match is used.
                holder = holders.Result.ElementAtOrDefault(System.Array.IndexOf(opciones, opcion));
                if (holder == null)
                {
                    IsBusy = false;
                    return;
                }
            }

            var result = await new LoginModel().AutenticarUsuarioAsync(Email.Trim(), Password, holder.IdHolder, holder.IdRole);
            IsBusy = false;
            if (result.Error)
            {
                await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "Ok");
                return;
            }

            MessagingCenter.Send((App)Application.Current, "Ingresar");
        }

        private void ForgotPassword(object obj)
        {
            // The recovery page is pushed only when none is already on the stack, so a tap while
            // it is open does not add a second copy.
            if (Navigation.NavigationStack.All(x => x.GetType() != typeof(RecuperarPasswordPage)))
            {
                Navigation.PushAsync(new RecuperarPasswordPage());
            }
        }
    }
}
