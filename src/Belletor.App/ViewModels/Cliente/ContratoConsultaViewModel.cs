/*
 * Loads the contract once per instance. The constructor starts the request for the configuration's
 * user without awaiting it. The answer is handled on the main thread, where it either shows the
 * server's error or sets ContractUrl, and IsBusy is cleared after either outcome.
 */
using Belletor.App.Entities;
using Belletor.App.Models.Cliente;
using Xamarin.Forms;

namespace Belletor.App.ViewModels.Cliente
{
    /// <summary>
    /// Fetches the address of the client's signed contract; the page shows it once ContractUrl
    /// changes.
    /// </summary>
    public class ContratoConsultaViewModel : BaseViewModel
    {
        string contractUrl;
        public string ContractUrl
        {
            get => contractUrl;
            set
            {
                contractUrl = value;
                OnPropertyChanged(nameof(ContractUrl));
            }
        }

        public ContratoConsultaViewModel(ClienteConfiguracion configuracion)
        {
            // Fire-and-forget: the constructor returns before the answer arrives, and ContractUrl
            // stays null until then.
            Buscar(configuracion.IdUser);
        }

        private async void Buscar(long idUser)
        {
            IsBusy = true;
            var response = await new ContratoConsultaModel().GetAsyncContrato(idUser);
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (response.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", response.ErrorDescription, "Ok");
                }
                else
                {
                    ContractUrl = response.Result;
                }
                IsBusy = false;
            });
        }
    }
}
