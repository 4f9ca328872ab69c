using System;
using Xamarin.Forms;

namespace Belletor.App.Views.Navigation
{
    /// <summary>
    /// The promoter's tabs. Logging out from Ajustes is announced with this page as the sender.
    /// </summary>
    public class BottomNavigationPromotorPage : TabbedPage
    {
        public event EventHandler CerrarSesion;

        public BottomNavigationPromotorPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);

            var inicioPage = new Promotor.InicioPromotorPage { Title = "Inicio" };
            Children.Add(inicioPage);
            Children.Add(new Enrolamiento.RegistroPage { Title = "Registro" });
            Children.Add(new NotificacionesPage { Title = "Notificaciones" });
            var settingsPage = new Promotor.SettingsPage { Title = "Ajustes" };
            settingsPage.CerrarSesion += (sender, e) => CerrarSesion?.Invoke(this, EventArgs.Empty);
            Children.Add(settingsPage);

            // A tapped notification opens the page it names (in these tabs only while they are shown).
            MessagingCenter.Subscribe<App, Entities.Notificaciones>(this, "OpenFromNotificationBar", (app, item) =>
            {
                if (item.PageToOpen == Entities.PagesToOpen.CreditoPendiente && app.MainPage == Parent)
                {
                    var parameters = Newtonsoft.Json.JsonConvert.DeserializeObject<Entities.ParametersCreditoPendiente>(item.Parameters);
                    Navigation.PushAsync(new Promotor.ProcesoClientePage(parameters.IdCredito));
                }
            });

            // The end of a client's enrolment by the promoter opens the pending credits on the home tab.
            MessagingCenter.Subscribe<App>(this, "GoToCreditosPendientes", app =>
            {
                // Tabs left behind by a log out stay subscribed until collected: only the shown ones answer.
                if ((app.MainPage as NavigationPage)?.RootPage != this) return;
                CurrentPage = inicioPage;
                ((ViewModels.Promotor.InicioPromotorViewModel)inicioPage.BindingContext).CreditosPendientesCommand.Execute(null);
            });
        }
    }
}
