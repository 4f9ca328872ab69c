/*
 * Chooses and replaces the application's root page according to the saved session in Settings, and
 * keeps the shared color resources in line with that choice. On startup the constructor shows a
 * home page and then calls SetMainPage, which either shows the home page with the app's fixed
 * colors or re-authenticates the saved user and opens the page for their modality with the
 * holder's colors. Logout events from the navigation pages and MessagingCenter messages route back
 * into SetMainPage or the registration and login pages.
 */
using System;
using Xamarin.Forms;
using Syncfusion.Licensing;
using Belletor.App.Views;
using Belletor.App.Entities;

namespace Belletor.App
{
    public partial class App : Application
    {
        public static string BaseImageUrl { get { return "https://cdn.syncfusion.com/essential-ui-kit-for-xamarin.forms/common/uikitimages/"; } }
        
        public App()
        {
            // Registration comes before InitializeComponent, so the license is in place before any
            // XAML resources or controls are built.
            SyncfusionLicenseProvider.RegisterLicense("SYNCFUSION_LICENSE_KEY");

            InitializeComponent();

            // This is a placeholder root. SetMainPage replaces it with a NavigationPage if there
            // is no session, or with a loading page if there is one, before its first await.
            MainPage = new HomePage();

            SetMainPage();
            SetMessages();
        }

        protected override void OnStart()
        {
            // Only an Android app secret is given, so analytics and crash reporting start only on
            // that platform.
            Microsoft.AppCenter.AppCenter.Start("android=APP_CENTER_APP_SECRET;",
                   typeof(Microsoft.AppCenter.Analytics.Analytics), typeof(Microsoft.AppCenter.Crashes.Crashes));
        }
        protected override void OnSleep()
        {

        }

        protected override void OnResume()
        {

        }

        public static void ApplyHolderColorSet()
        {
            // ColorPrimario and ColorSecundario must already hold hex strings that FromHex can
            // read.
            Xamarin.Forms.Application.Current.Resources["PrimaryColor"] = Xamarin.Forms.Color.FromHex(Settings.ColorPrimario);
            Xamarin.Forms.Application.Current.Resources["Secondary"] = Xamarin.Forms.Color.FromHex(Settings.ColorSecundario);

            // The leading "#" is stripped and "#E6" is put in front, which forms an #AARRGGBB
            // value with alpha 0xE6 (230 of 255). For example, "#003B49" becomes "#E6003B49", the
            // same value ApplyAppColorSet sets directly.
            Xamarin.Forms.Application.Current.Resources["PrimaryTranslusidColor"] = Xamarin.Forms.Color.FromHex("#E6" + Settings.ColorPrimario.Replace("#", ""));
            Xamarin.Forms.Application.Current.Resources["SecondaryTranslusidColor"] = Xamarin.Forms.Color.FromHex("#E6" + Settings.ColorSecundario.Replace("#", ""));

        }
        public static void ApplyAppColorSet()
        {
             if (Belletor.App.Entities.Settings.Aplicacion == Aplicacion.Belletor)
            {
                Xamarin.Forms.Application.Current.Resources["PrimaryColor"] = Xamarin.Forms.Color.FromHex("#003B49");
                Xamarin.Forms.Application.Current.Resources["Secondary"] = Xamarin.Forms.Color.FromHex("#33CCCC");

                Xamarin.Forms.Application.Current.Resources["PrimaryTranslusidColor"] = Xamarin.Forms.Color.FromHex("#E6003B49");
                Xamarin.Forms.Application.Current.Resources["SecondaryTranslusidColor"] = Xamarin.Forms.Color.FromHex("#E633CCCC");

                // Saving the defaults means a later ApplyHolderColorSet call reproduces these
                // colors until the holder's colors are stored.
                Settings.ColorPrimario = "#003B49";
                Settings.ColorSecundario = "#33CCCC";
            }
            else
            {
                Xamarin.Forms.Application.Current.Resources["PrimaryColor"] = Xamarin.Forms.Color.FromHex("#795176");
                Xamarin.Forms.Application.Current.Resources["Secondary"] = Xamarin.Forms.Color.FromHex("#C8DA1F");

                Xamarin.Forms.Application.Current.Resources["PrimaryTranslusidColor"] = Xamarin.Forms.Color.FromHex("#E6795176");
                Xamarin.Forms.Application.Current.Resources["SecondaryTranslusidColor"] = Xamarin.Forms.Color.FromHex("#E6C8DA1F");

                Settings.ColorPrimario = "#795176";
                Settings.ColorSecundario = "#C8DA1F";
            }
        }

        /// <summary>
        /// This is async void, so callers do not wait for it to finish. MainPage can still change
        /// after the constructor or an event handler has returned.
        /// </summary>
        private async void SetMainPage()
        {
            if (Entities.Settings.Logeado)
            {
                MainPage = new Views.Navigation.LoadingPage();

                // Antes de pasar a la app principal, primero tenemos que verificar que los datos y el token sean correctos, por si acaso el cliente
                // ha borrado los datos de la app, es necesario auntenticar de nuevo, arrojará error si los datos fueron borrados.
                var model = new Models.LoginModel();
                // The saved credentials are checked again, so a session whose server-side data is
                // gone is not opened on the strength of the stored flag alone.
                var Result = await model.AutenticarUsuarioAsync(Entities.Settings.User, Entities.Settings.Password, Convert.ToInt64(Settings.IdHolder), Settings.Modalidad);

                if (Result.Error == true)
                {
                    await model.LogOutAsync();

                    Entities.Settings.Token = string.Empty;
                    Entities.Settings.Logeado = false;

                    // Logeado is now false, so this recursive call always takes the else branch
                    // and shows the home page. It does not loop.
                    SetMainPage();
                    return;
                }

                // Holder colors are applied only after a successful authentication, before any
                // modality page is built.
                ApplyHolderColorSet();



                if (Entities.Settings.Modalidad == (int)Modalidad.Cliente)
                {
                    Views.Navigation.BottomNavigationPage mainPage = new Views.Navigation.BottomNavigationPage();
                    mainPage.CerrarSesion += BottomNavigationPageOnCerrarSesion;

                    MainPage = new NavigationPage(mainPage);
                }
                else if (Entities.Settings.Modalidad == (int)Modalidad.Promotor)
                {
                    Views.Navigation.BottomNavigationPromotorPage mainPage = new Views.Navigation.BottomNavigationPromotorPage();
                    mainPage.CerrarSesion += BottomNavigationPromotorPageOnCerrarSesion;

                    MainPage = new NavigationPage(mainPage);
                }
                else
                {
                    // Any Modalidad value other than Cliente or Promotor falls back to the home
                    // page, but the session is kept.
                    MainPage = new NavigationPage(new Views.HomePage());
                }

            }
            else
            {
                // With no session, the modality is reset to Cliente, so a later Registrarse or
                // login starts as a client.
                ApplyAppColorSet();
                Settings.Modalidad = (int)Modalidad.Cliente;
                MainPage = new NavigationPage(new Views.HomePage());
            }
        }

        private void BottomNavigationPromotorPageOnCerrarSesion(object sender, EventArgs e)
        {
            ((Views.Navigation.BottomNavigationPromotorPage)sender).CerrarSesion -= BottomNavigationPromotorPageOnCerrarSesion;
            SetMainPage();
        }

        private void BottomNavigationPageOnCerrarSesion(object sender, EventArgs e)
        {
            ((Views.Navigation.BottomNavigationPage)sender).CerrarSesion -= BottomNavigationPageOnCerrarSesion;
            SetMainPage();
        }

        private void MainPageRegistrarse(object sender, EventArgs e)
        {
            Registrarse();
        }

        private void SetMessages()
        {
            // Each subscription listens for messages of the given name whose sender type is App.
            // The lambdas ignore the sender and only swap the root page.
            MessagingCenter.Subscribe<App>(Xamarin.Forms.Application.Current, "Registrarse", sender =>
            {
                Registrarse();
            });

            MessagingCenter.Subscribe<App>(Xamarin.Forms.Application.Current, "IniciarSesion", sender =>
            {
                IniciarSesion();
            });

            MessagingCenter.Subscribe<App>(Xamarin.Forms.Application.Current, "IniciarSesionAutomatico", sender =>
            {
                IniciarSesionAutomatico();
            });

            MessagingCenter.Subscribe<App>(Xamarin.Forms.Application.Current, "Ingresar", sender =>
            {
                SetMainPage();
            });
        }

        private void Registrarse()
        {
            MainPage = new NavigationPage(new Views.Enrolamiento.RegistroPage(Modalidad.Cliente));
        }

        private void IniciarSesion()
        {
            // The boolean argument is the only difference from IniciarSesionAutomatico, which
            // passes true to the same page.
            MainPage = new NavigationPage(new Views.LoginPage(false));
        }

        private void IniciarSesionAutomatico()
        {
            MainPage = new NavigationPage(new Views.LoginPage(true));
        }
    }
}
