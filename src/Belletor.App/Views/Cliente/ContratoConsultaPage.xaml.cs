/*
 * Shows a client's contract in a web view. The page creates its view model from the configuration,
 * binds to it and listens for its property changes, reloading the viewer whenever the contract
 * address changes.
 */
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Belletor.App.ViewModels.Cliente;
using Belletor.App.Entities;

namespace Belletor.App.Views.Cliente
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContratoConsultaPage : ContentPage
    {
        private readonly ContratoConsultaViewModel Vm;

        public ContratoConsultaPage(ClienteConfiguracion configuracion)
        {
            InitializeComponent();

            Vm = new ContratoConsultaViewModel(configuracion);

            // The handler is attached before binding so that address changes raised from then on
            // update the viewer.
            Vm.PropertyChanged += Vm_PropertyChanged;

            BindingContext = Vm;


        }

        private void Vm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The name must match the view model's property exactly; other changes are ignored.
            if (e.PropertyName == "ContractUrl")
            {
                // The web view loads the online viewer page, with the contract address passed,
                // escaped whole, as its url parameter.
                PdfView.Source = new UrlWebViewSource() { Url = "https://docs.google.com/gview?embedded=true&url=" + System.Uri.EscapeDataString(Vm.ContractUrl) };
            }
        }
    }
}
