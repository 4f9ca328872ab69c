/*
 * Lists the promoter's pending credits page by page. The constructor fetches page 0,
 * BuscarPaginaCommand appends the next page to the same list, and BuscarCommand starts over with
 * the current Busqueda text. Buscar passes Busqueda, the flag true, page and pageSize to
 * CreditosPromotorModel.GetAsync. The commands and the fetch callback share the page, totalPages,
 * IsBusy and CreditosPromotor state.
 */
using Belletor.App.Entities;
using Belletor.App.Models.Promotor;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Belletor.App.ViewModels.Promotor
{
    public class CreditosPendientesViewModel : BaseViewModel
    {
        int pageSize = 20;
        INavigation Navigation;

        /// <summary>
        /// page is the zero-based index of the last page asked for. totalPages stays 0 until a
        /// fetch succeeds, so paging does nothing before the first answer.
        /// </summary>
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

        public CreditosPendientesViewModel(INavigation navigation)
        {
            Navigation = navigation;

            BuscarCommand = new Command(BuscarClicked);
            BuscarPaginaCommand = new Command(BuscarPaginaClicked);

            CreditosPromotor = new ObservableCollection<CreditoPromotor>();
            Buscar();
        }

        /// <summary>
        /// No page is asked for while a fetch runs (BuscarPaginaClicked); the answer of a fetch
        /// whose list a new search has replaced meanwhile is dropped.
        /// </summary>
        public async Task Buscar()
        {
            IsBusy = true;

            CreditosPromotorModel model = new CreditosPromotorModel();
            // Keeps a reference to the list that was current when the call began. The callback
            // compares it with CreditosPromotor to tell whether BuscarClicked replaced the list in
            // the meantime.
            var creditos = CreditosPromotor;
            var result = await model.GetAsync(Busqueda, true, page, pageSize);

            // The results are applied through the main thread, so the bound collection and IsBusy
            // change on the UI thread.
            Device.BeginInvokeOnMainThread(async () =>
            {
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

                    // With totalPages 3 and page 2, one more scroll asks for page 3. After that, 3
                    // < 3 fails and paging stops.
                    totalPages = result.TotalPages;
                }
                IsBusy = false;
            });
        }

        /// <summary>
        /// Increments page before the fetch; a failed fetch steps it back (see Buscar).
        /// </summary>
        private void BuscarPaginaClicked()
        {
            if (page < totalPages && !IsBusy)
            {
                page++;
                Buscar();
            }
        }

        private void BuscarClicked(object obj)
        {
            // page is reset before the list is replaced, so the new fetch asks for page 0 with the
            // current Busqueda.
            page = 0;
            CreditosPromotor = new ObservableCollection<CreditoPromotor>();
            Buscar();
        }
    }
}
