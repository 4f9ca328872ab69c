using Belletor.App.Entities;
using Belletor.App.ViewModels.Cliente;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Belletor.App.Views.Cliente
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FinanzasPage : ContentPage
    {
        private readonly FinanzasViewModel viewModel;

        public FinanzasPage()
        {
            InitializeComponent();

            // ImageLogo only exists after InitializeComponent.
            ImageLogo.Source = Settings.Logo;

            viewModel = new FinanzasViewModel(Navigation);

            BindingContext = viewModel;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Runs every time the page appears, including returning from a movement, so the list
            // is reloaded each time rather than once.
            viewModel.BuscarCommand.Execute(null);

        }

        private void SfListView_OnItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
           
            // Taps on data that isn't a Movimiento are ignored.
            if (e.ItemData is Movimiento movimiento)
            {
                viewModel.MovimientoClickedCommand.Execute(movimiento);
            }

        }
    }
}
