/*
 * Code-behind for a Xamarin.Forms page that hides its navigation bar, binds to a new
 * ComisionesPromotorViewModel, and sends combo box selection changes to that view model's search
 * command.
 */
using Belletor.App.ViewModels.Promotor;
using Syncfusion.XForms.ComboBox;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Belletor.App.Views.Promotor
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ComisionesPromotorPage : ContentPage
    {
        private ComisionesPromotorViewModel viewModel;
        public ComisionesPromotorPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            // The page creates its own view model here, and the selection handler below uses this
            // field.
            viewModel = new ComisionesPromotorViewModel();
            BindingContext = viewModel;
        }

        /// <summary>
        /// The event arguments are ignored and the command runs with a null parameter.
        /// </summary>
        private void IdFiltro_OnSelectionChanged(object sender, Syncfusion.XForms.ComboBox.SelectionChangedEventArgs e)
        {
            // Each filter change restarts the search for the newly selected filter.
            viewModel.BuscarNuevoCommand.Execute(null);
        }
    }
}
