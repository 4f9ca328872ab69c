using System;
using Belletor.App.Entities;
using Belletor.App.ViewModels.ProductoFinanciero;
using Xamarin.Forms;

namespace Belletor.App.Views.ProductoFinanciero {
    
    
    [global::Xamarin.Forms.Xaml.XamlFilePathAttribute("Views\\ProductoFinanciero\\CreditoTercerizadoPage.xaml")]
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class CreditoTercerizadoPage : global::Xamarin.Forms.ContentPage {
        
        private global::Belletor.App.ViewModels.ProductoFinanciero.CreditoTercerizadoViewModel viewModel;

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Syncfusion.XForms.PopupLayout.SfPopupLayout popUpLayout;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Syncfusion.SfRangeSlider.XForms.SfRangeSlider MontoSlider;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Xamarin.Forms.ContentView ResumenView;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Syncfusion.XForms.Buttons.SfButton CerrarResumen;
    }
}
namespace Belletor.App.Views.ProductoFinanciero
{
    public partial class CreditoTercerizadoPage : ContentPage
    {
        public CreditoTercerizadoPage(ClienteConfiguracion configuracion, bool editable, CreditoClienteConfiguracion creditoConfiguracion = null)
        {
            InitializeComponent();
            viewModel = new CreditoTercerizadoViewModel(Navigation, configuracion, editable, creditoConfiguracion);
            BindingContext = viewModel;
        }

        private void SfButton_OnClicked(object sender, EventArgs e)
        {
        }

        private void SfRangeSlider_OnValueChanging(object sender, Syncfusion.SfRangeSlider.XForms.ValueEventArgs e)
        {

            if (viewModel.ProductoFinanciero.CapacidadDeuda * (decimal)e.Value > viewModel.ProductoFinanciero.MontoDisponible)
            {
                viewModel.ProductoFinanciero.CapacidadDeuda =
                    NearestTen( 
                        viewModel.ProductoFinanciero.MontoDisponible / (decimal)e.Value );
                if (viewModel.MontoPeriodico > viewModel.ProductoFinanciero.CapacidadDeuda)
                {
                    viewModel.MontoPeriodico = viewModel.ProductoFinanciero.CapacidadDeuda;
                }
                
            }
            else
            {
                viewModel.ProductoFinanciero.CapacidadDeuda =
                    NearestTen(viewModel.ProductoFinanciero.MontoDisponible / (decimal)e.Value);
                if (viewModel.ProductoFinanciero.CapacidadDeuda > viewModel.CapacidadDeudaMaxima )
                {
                    viewModel.ProductoFinanciero.CapacidadDeuda = NearestTen(viewModel.CapacidadDeudaMaxima);
                }
            }

            viewModel.SolicitudTransferencia.Monto = (decimal) e.Value * viewModel.MontoPeriodico;

        }

        private decimal NearestTen(decimal number)
        {
            number = Math.Round(number, 0, MidpointRounding.ToEven);
            if (number % 10 == 0)
            {
                return number;
            }

            return NearestTen(number - 1); 
        }
    }
}
