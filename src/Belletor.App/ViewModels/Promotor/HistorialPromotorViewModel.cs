using Belletor.App.Entities;
using Belletor.App.Models.Promotor;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Belletor.App.ViewModels.Promotor
{
    /// <summary>
    /// Same paging and search as the pending list, but asks the model for past loans (false flag).
    /// </summary>
    public class HistorialPromotorViewModel : BaseViewModel
    {
        int pageSize = 20;
        INavigation Navigation;

        int page;
        int totalPages;

        private ObservableCollection<CreditoPromotor> creditosPromotor;
        public ObservableCollection<CreditoPromotor> CreditosPromotor
        {
            get
            {
                return creditosPromotor;
            }
            set
            {
                creditosPromotor = value;
                OnPropertyChanged(nameof(CreditosPromotor));
            }
        }

        private string busqueda;
        public string Busqueda
        {
            get
            {
                return busqueda;
            }
            set
            {
                busqueda = value;
                OnPropertyChanged(nameof(Busqueda));
            }
        }

        public Command BuscarCommand { get; set; }
        public Command BuscarPaginaCommand { get; set; }

        public HistorialPromotorViewModel(INavigation navigation)
        {
            Navigation = navigation;

            BuscarCommand = new Command(BuscarClicked);
            BuscarPaginaCommand = new Command(BuscarPaginaClicked);

            CreditosPromotor = new ObservableCollection<CreditoPromotor>();
            Buscar();
        }

        public async Task Buscar()
        {
            IsBusy = true;

            CreditosPromotorModel model = new CreditosPromotorModel();
            var creditos = CreditosPromotor;
            // page starts at 0, and a new search resets it to 0, so the first request always asks
            // for page 0.
            var result = await model.GetAsync(Busqueda, false, page, pageSize);

            Device.BeginInvokeOnMainThread(async () =>
            {
                // A new search replaced the list while this fetch ran: its answer is dropped.
                if (creditos != CreditosPromotor) return;
                if (result.Error)
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "Ok");
                    // The failed page is asked for again on the next scroll.
                    if (page > 0) page--;
                }

                else
                {
                    foreach (var item in result.Result)
                    {
                        CreditosPromotor.Add(item);
                    }

                    totalPages = result.TotalPages;
                }
                IsBusy = false;
            });
        }

        /// <summary>
        /// Each call fetches the next page and appends it; the check against totalPages stops once
        /// the last page reported by the backend has been passed, and none is asked for while a
        /// fetch runs.
        /// </summary>
        private void BuscarPaginaClicked()
        {
            if (page < totalPages && !IsBusy)
            {
                page++;
                Buscar();
            }
        }

        /// <summary>
        /// Starts a fresh search with the current Busqueda: the page number is reset and earlier
        /// results are dropped.
        /// </summary>
        private void BuscarClicked(object obj)
        {
            page = 0;
            CreditosPromotor = new ObservableCollection<CreditoPromotor>();
            Buscar();
        }
    }
}
