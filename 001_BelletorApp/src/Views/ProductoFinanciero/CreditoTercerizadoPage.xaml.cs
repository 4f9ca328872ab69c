using Belletor.App.Helpers;
using Belletor.App.Helpers.Enums;
using Belletor.App.Helpers.Resources;
using Belletor.App.Models.Kyc;
using Belletor.App.ViewModels.ProductoFinanciero;
using Syncfusion.SfRangeSlider.XForms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Belletor.App.Views.ProductoFinanciero
{
    public partial class CreditoTercerizadoPage : ContentPage
    {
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
