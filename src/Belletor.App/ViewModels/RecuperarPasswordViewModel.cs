/*
 * Sends the trimmed e-mail to RecuperarPasswordModel so the server mails a new PIN. Success shows
 * an alert and pops back; failure shows an alert and stays. IsBusy blocks repeated Continuar while
 * the request runs.
 */
using Belletor.App.Models;
using Xamarin.Forms;

namespace Belletor.App.ViewModels
{
    /// <summary>
    /// PIN recovery: asks the server to send a new one to the e-mail.
    /// </summary>
    public class RecuperarPasswordViewModel : BaseViewModel
    {
        string email;

        public RecuperarPasswordViewModel(INavigation navigation)
        {
            Navigation = navigation;
            ContinuarCommand = new Command(Continuar);
            AtrasCommand = new Command(async () => await Navigation.PopAsync());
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

        public Command ContinuarCommand { get; set; }
        public Command AtrasCommand { get; set; }

        private async void Continuar()
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            // A null e-mail is passed on as null, without trimming.
            var result = await new RecuperarPasswordModel().PostAsync(Email?.Trim());
            // IsBusy is cleared before the alerts, so Continuar works again while an error is
            // still on screen.
            IsBusy = false;

            Device.BeginInvokeOnMainThread(async () =>
            {
                if (result.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "Ok");
                    return;
                }
                await Application.Current.MainPage.DisplayAlert("Correcto", "Te enviamos un nuevo pin a tu correo.", "Ok");
                await Navigation.PopAsync();
            });
        }
    }
}
