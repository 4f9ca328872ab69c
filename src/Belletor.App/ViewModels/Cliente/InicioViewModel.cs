/*
 * Loads the products as soon as it is built. On a tap, it first asks the server to validate the
 * chosen product for its assignment mode, and only when that check passes does it build the
 * product's screen and push it. Both requests answer on the main thread, where an error is shown
 * as an alert and stops the flow. ProfileImage is a plain property without change notification, so
 * it must be set before the page binds to it.
 */
using Belletor.App.Entities;
using Belletor.App.Models;
using Belletor.App.Models.ProductoFinanciero;
using Belletor.App.Views.ProductoFinanciero;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace Belletor.App.ViewModels.Cliente
{
    /// <summary>
    /// Home tab of the client: lists the user's financial products and opens the screen of the
    /// tapped one, chosen by its assignment mode (and, for transfers, by its product mode).
    /// </summary>
    public class InicioViewModel : BaseViewModel
    {
        ObservableCollection<Entities.ProductoFinanciero> productosFinancieros;

        public ObservableCollection<Entities.ProductoFinanciero> ProductosFinancieros
        {
            get => productosFinancieros;
            set
            {
                productosFinancieros = value;
                OnPropertyChanged(nameof(ProductosFinancieros));
            }
        }

        /// <summary>
        /// Bound by the header picture; the page puts Settings.ProfilePicture there when it has one.
        /// </summary>
        public Uri ProfileImage { get; set; }

        public Command<object> ItemTappedCommand { get; set; }

        public InicioViewModel(INavigation navigation)
        {
            Navigation = navigation;
            ItemTappedCommand = new Command<object>(NavigateToNextPage);
            ProductosFinancieros = new ObservableCollection<Entities.ProductoFinanciero>();
            // Runs without being awaited; the list stays empty until the answer arrives.
            Buscar();
        }

        private async void Buscar()
        {
            IsBusy = true;
            var model = new ProductoFinancieroModel();
            var response = await model.GetAsync();
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (response.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", response.ErrorDescription, "Ok");
                }
                else
                {
                    // The list is replaced rather than filled in place, so the setter's
                    // PropertyChanged makes the page rebind.
                    ProductosFinancieros = new ObservableCollection<Entities.ProductoFinanciero>(response.Result);
                }
                IsBusy = false;
            });
        }

        /// <summary>
        /// The list's TapCommand passes its ItemTappedEventArgs; the product is its ItemData.
        /// </summary>
        private async void NavigateToNextPage(object selectedItem)
        {
            // Anything other than a tap event carrying a ProductoFinanciero, such as null, is
            // ignored.
            if (!((selectedItem as Syncfusion.ListView.XForms.ItemTappedEventArgs)?.ItemData is Entities.ProductoFinanciero producto))
            {
                return;
            }

            IsBusy = true;
            var response = await new ValidacionProductoFinancieroModel().GetAsync(producto.IdProductoFinanciero, producto.IdModalidadAsignacion);
            Device.BeginInvokeOnMainThread(async () =>
            {
                // Busy is cleared before any alert, so the spinner is gone while an error is
                // shown.
                IsBusy = false;
                if (response.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", response.ErrorDescription, "Ok");
                    return;
                }

                var idUser = long.Parse(Settings.IdUser);
                Page page;
                switch (producto.IdModalidadAsignacion)
                {
                    case ModalidadAsignacion.Transferencia:
                        // Transfers have two screens: the payroll-advance one for
                        // ModalidadProducto.AdelantoNomina, and the traditional one for any other
                        // product mode.
                        page = producto.IdModalidadProducto == ModalidadProducto.AdelantoNomina
                            ? (Page)new TransferenciaPage(producto.IdProductoFinanciero, idUser)
                            : new TransferenciaTradicionalPage(producto.IdProductoFinanciero, idUser);
                        break;
                    case ModalidadAsignacion.PagoServicios:
                        page = new PagoServicioPage();
                        break;
                    case ModalidadAsignacion.TiempoAire:
                        page = new TiempoAirePage(producto.IdProductoFinanciero, idUser);
                        break;
                    // An assignment mode with no screen here is validated but opens nothing.
                    default:
                        return;
                }

                // A double tap must not push the same screen twice.
                if (Navigation.NavigationStack.All(x => x.GetType() != page.GetType()))
                {
                    // The check compares types across the whole stack, so any open screen of the
                    // same type, not only the top one, prevents the push.
                    await Navigation.PushAsync(page);
                }
            });
        }
    }
}
