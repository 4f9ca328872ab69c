/*
 * Loads a single credit by its id when constructed and exposes it as Credito. On an error, an
 * alert shows the backend's description and Credito keeps its previous value.
 */
using Belletor.App.Entities;
using Belletor.App.Models.Promotor;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Belletor.App.ViewModels.Promotor
{
    public class DetalleCreditoViewModel : BaseViewModel
    {
        private CreditoPromotor _credito;
        public CreditoPromotor Credito
        {
            get
            {
                return _credito;
            }
            set
            {
                _credito = value;
                OnPropertyChanged(nameof(Credito));
            }
        }

        public DetalleCreditoViewModel(long idCredito)
        {
            // The task is not awaited, so the constructor returns before Credito is filled.
            Buscar(idCredito);
        }

        public async Task Buscar(long idCredito)
        {
            IsBusy = true;

            DetalleCreditoModel model = new DetalleCreditoModel();
            var result = await model.GetAsync(idCredito);

            Device.BeginInvokeOnMainThread(async () =>
            {
                if (result.Error)
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "Ok");
                }

                else
                {
                    Credito = result.Result;
                }
                // IsBusy is cleared only after the alert is dismissed or after Credito is set.
                IsBusy = false;
            });
        }
    }
}
