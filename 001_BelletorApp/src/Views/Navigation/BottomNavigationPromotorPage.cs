using System;
using Xamarin.Forms;

namespace Belletor.App.Views.Navigation
{
    /// <summary>
    /// Pestañas del promotor. Cerrar sesión en Ajustes se avisa con esta página como sender.
    /// </summary>
    public class BottomNavigationPromotorPage : TabbedPage
    {
        public event EventHandler CerrarSesion;

        public BottomNavigationPromotorPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);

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
        }
    }
}
