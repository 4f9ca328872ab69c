/*
 * Lists notifications: the constructor sets the logo and binds a view model given this page's
 * Navigation, each appearance reruns its search command, and a tapped item is broadcast to the
 * app.
 */
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Belletor.App.ViewModels;

namespace Belletor.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificacionesPage : ContentPage
    {
        private NotificacionesViewModel viewModel;

        public NotificacionesPage()
        {
            InitializeComponent();
            ImageLogo.Source = Entities.Settings.Logo;
            viewModel = new NotificacionesViewModel(Navigation);
            BindingContext = viewModel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Runs on every appearance, so returning from another page refreshes the list.
            viewModel.BuscarCommand.Execute(null);
        }

        private void ListViewNotificaciones_OnItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            var item = (Entities.Notificaciones)e.ItemData;
            if (item != null)
            {
                // Subscribers only receive this if they register for the App sender type and this
                // exact message name.
                MessagingCenter.Send(
                    (App)Application.Current,
                    "OpenFromNotificationBar",
                    item);
            }
        }
    }
}
