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

            Children.Add(new Promotor.InicioPromotorPage { Title = "Inicio" });
            var settingsPage = new Promotor.SettingsPage { Title = "Ajustes" };
            settingsPage.CerrarSesion += (sender, e) => CerrarSesion?.Invoke(this, EventArgs.Empty);
            Children.Add(settingsPage);
        }
    }
}
