/*
 * Code-behind for a credit page that binds to a view model and reacts to a range slider. When the
 * slider moves, it recomputes the product's debt capacity from the available amount and the slider
 * value, rounding down to a multiple of ten. It then updates the transfer request amount. A pop-up
 * shows the promissory note's PDF in a WebView.
 */
using System;
using Belletor.App.Entities;
using Belletor.App.Helpers;
using Belletor.App.ViewModels.ProductoFinanciero;
using Syncfusion.SfRangeSlider.XForms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Belletor.App.Views.ProductoFinanciero
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreditoTercerizadoPage : ContentPage
    {
        private CreditoTercerizadoViewModel viewModel;

        public CreditoTercerizadoPage(ClienteConfiguracion configuracion, bool editable = false, CreditoClienteConfiguracion creditoConfiguracion = null)
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates popUpLayout.
            popUpLayout.PopupView.ContentTemplate = PagareTemplate;
            // The view model receives this page's Navigation, so it can push or pop pages itself.
            viewModel = new CreditoTercerizadoViewModel(Navigation, configuracion, editable, creditoConfiguracion);
            BindingContext = viewModel;
        }

        private void SfButton_OnClicked(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Capacity is always recomputed as available amount divided by slider value. When the old
        /// capacity times the value exceeded the available amount, the periodic amount is lowered
        /// to the new capacity. Otherwise the capacity is capped at the view model's maximum.
        /// </summary>
        private void SfRangeSlider_OnValueChanging(object sender, Syncfusion.SfRangeSlider.XForms.ValueEventArgs e)
        {

            if (viewModel.ProductoFinanciero.CapacidadDeuda * (decimal)e.Value > viewModel.ProductoFinanciero.MontoDisponible)
            {
                // Example: available 1000, value 3 gives 333.33, then 333, then 330.
                viewModel.ProductoFinanciero.CapacidadDeuda =
                    RoundDownToTen( 
                        viewModel.ProductoFinanciero.MontoDisponible / (decimal)e.Value );
                if (viewModel.MontoPeriodico > viewModel.ProductoFinanciero.CapacidadDeuda)
                {
                    viewModel.MontoPeriodico = viewModel.ProductoFinanciero.CapacidadDeuda;
                }
                
            }
            else
            {
                viewModel.ProductoFinanciero.CapacidadDeuda =
                    RoundDownToTen(viewModel.ProductoFinanciero.MontoDisponible / (decimal)e.Value);
                if (viewModel.ProductoFinanciero.CapacidadDeuda > viewModel.CapacidadDeudaMaxima )
                {
                    viewModel.ProductoFinanciero.CapacidadDeuda = RoundDownToTen(viewModel.CapacidadDeudaMaxima);
                }
            }

            // Example: value 3 and periodic amount 300 give a transfer amount of 900.
            viewModel.SolicitudTransferencia.Monto = (decimal) e.Value * viewModel.MontoPeriodico;

        }

        /// <summary>
        /// Rounds to the nearest integer, with halves going to even, then steps down by one until
        /// the result is divisible by ten. For example, 47.6 becomes 48, then 47, down to 40.
        /// </summary>
        private decimal RoundDownToTen(decimal number)
        {
            number = Math.Round(number, 0, MidpointRounding.ToEven);
            if (number % 10 == 0)
            {
                return number;
            }

            return RoundDownToTen(number - 1); 
        }

        /// <summary>
        /// Expression-bodied property: every read builds a new DataTemplate, so each pop-up showing
        /// it gets its own WebView rather than sharing one.
        /// </summary>
        private DataTemplate PagareTemplate => new DataTemplate(() =>
        {
            var pagareView = new WebView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // Bound by name, so the pop-up's binding context must expose PdfPagare holding the
            // note's PDF source.
            pagareView.SetBinding(WebView.SourceProperty, "PdfPagare");
            return pagareView;
        });
    }
}
