using Belletor.App.Entities;
using Belletor.App.Models.Promotor;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Belletor.App.ViewModels.Promotor
{
    /// <summary>
    /// View model for the paged, filterable list of the agent's commissions; each page fetched is
    /// appended to Comisiones.
    /// </summary>
    public class ComisionesPromotorViewModel : BaseViewModel
    {
        int pageSize = 20;

        private ObservableCollection<ComisionPromotor> _comisiones;
        public ObservableCollection<ComisionPromotor> Comisiones
        {
            get
            {
                return _comisiones;
            }
            set
            {
                _comisiones = value;
                OnPropertyChanged(nameof(Comisiones));
            }
        }

        private bool _hasItems;
        public bool HasItems
        {
            get
            {
                return _hasItems;
            }
            set
            {
                _hasItems = value;
                OnPropertyChanged(nameof(HasItems));
            }
        }

        private List<Catalogo> _filtros;
        public List<Catalogo> Filtros
        {
            get
            {
                return _filtros;
            }
            set
            {
                _filtros = value;
                OnPropertyChanged(nameof(Filtros));
            }
        }

        private int _idFiltro;
        public int IdFiltro
        {
            get
            {
                return _idFiltro;
            }
            set
            {
                _idFiltro = value;
                OnPropertyChanged(nameof(IdFiltro));
            }
        }

        public ComisionesPromotorViewModel()
        {
            Comisiones = new ObservableCollection<ComisionPromotor>();

            BuscarPaginaCommand = new Command(BuscarPaginaClicked);
            BuscarNuevoCommand = new Command(BuscarNuevoClicked);

            // Buscar runs before Filtros and IdFiltro are set, but IdFiltro is still 0 then, so
            // the first load uses the same filter value the picker starts on.
            Buscar();

            Filtros = new List<Catalogo>
            {
                new Catalogo{Id = 0, Nombre = "Todos"},
                new Catalogo{Id = 1, Nombre = "Pendientes"},
                new Catalogo{Id = 2, Nombre = "Completados"}
            };

            IdFiltro = 0;
        }

        public Command BuscarPaginaCommand { get; set; }
        public Command BuscarNuevoCommand { get; set; }

        /// <summary>
        /// A new search starts over: the list is replaced rather than cleared and paging restarts
        /// at page 0, so results from the old filter are not mixed in.
        /// </summary>
        private void BuscarNuevoClicked()
        {
            Comisiones = new ObservableCollection<ComisionPromotor>();
            page = 0;
            // A load still running does not hold the new search back; its answer is dropped.
            IsBusy = false;
            Buscar();
        }

        private void BuscarPaginaClicked()
        {
            // No page is requested once page has reached totalPages, nor while a load runs; before
            // the first response totalPages is 0, so paging does nothing until a load has finished.
            if (page < totalPages && !IsBusy)
            {
                page++;
                Buscar();
            }
        }

        int page;
        int totalPages;

        public async Task Buscar()
        {
            // Drops overlapping requests, so fast scrolling cannot fetch the same page twice;
            // IsBusy is only cleared inside the main-thread callback below, or by a new search.
            if (IsBusy) return;

            IsBusy = true;

            ComisionesPromotorModel model = new ComisionesPromotorModel();
            var comisiones = Comisiones;
            var result = await model.GetAsync(IdFiltro, page, pageSize);

            // The collection and the alert are touched on the UI thread, because the await may
            // resume on a background thread.
            Device.BeginInvokeOnMainThread(async () =>
            {
                // A new search replaced the list while this load ran: its answer is dropped.
                if (comisiones != Comisiones) return;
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
                        Comisiones.Add(item);
                    }

                    totalPages = result.TotalPages;

                    // Set only after a successful load; on an error HasItems keeps its earlier
                    // value.
                    HasItems = Comisiones.Any();
                }
                IsBusy = false;
            });
        }
    }
}
