using System;
using Xamarin.Forms;

namespace Belletor.App.Views.Navigation
{
    /// <summary>
    /// The client's tabs. Logging out from Ajustes is announced with this page as the sender.
    /// </summary>
    public class BottomNavigationPage : TabbedPage
    {
        public event EventHandler CerrarSesion;

        public BottomNavigationPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);

            Children.Add(new Cliente.InicioPage { Title = "Inicio" });
            Children.Add(new Cliente.FinanzasPage { Title = "Finanzas" });
            Children.Add(new NotificacionesPage { Title = "Notificaciones" });

            var settingsPage = new SettingsPage { Title = "Ajustes" };
            settingsPage.CerrarSesion += (sender, e) => CerrarSesion?.Invoke(this, EventArgs.Empty);
            Children.Add(settingsPage);
        }
    }
}
