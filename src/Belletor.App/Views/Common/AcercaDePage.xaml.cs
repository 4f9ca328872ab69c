/*
 * Builds the about page, showing the current year with the brand name chosen by
 * Settings.Aplicacion and the configured logo.
 */
namespace Belletor.App.Views.Common
{
    using System;
    using Belletor.App.Entities;
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    ///<inheritdoc cref="ContentPage"/>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AcercaDePage : ContentPage
    {
        ///<inheritdoc cref="ContentPage"/>
        public AcercaDePage()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            // Must run before MainText and HolderLogo are used, since it creates those named XAML
            // elements.
            InitializeComponent();
            
	        // Any other Aplicacion value leaves the name empty, so the text ends with "© ".
	        var name = Settings.Aplicacion == Aplicacion.Belletor ? "Belletor": Settings.Aplicacion == Aplicacion.PrinoTec ? "PrinoTec": "";
            MainText.Text = $"{DateTime.Now.Year} © {name}";
            HolderLogo.Source = Settings.Logo;
        }        
    }
}
