/*
 * Shows a traditional-transfer screen where the request is confirmed through a PIN pop-up. The
 * constructor builds the pop-up footer from a nested template class that creates the cancel and
 * accept buttons in code, then sets a view model built from the navigation, id and user id as the
 * binding context. The footer buttons bind to commands by name and look up their style and font in
 * the page's resources first, then in the application's.
 */
using System;
using Belletor.App.ViewModels.ProductoFinanciero;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Belletor.App.Views.ProductoFinanciero
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TransferenciaTradicionalPage : ContentPage
    {
        public TransferenciaTradicionalPage(long id, long idUser)
        {
            // Must run first, because popUpPin is created here and the next line uses it.
            InitializeComponent();
            // The template keeps this page as root so its buttons can reach the page's handler and
            // resources.
            popUpPin.PopupView.FooterTemplate = new DataTemplate(new PinButtonsTemplate { root = this }.LoadDataTemplate);
            // The footer's command bindings are only names, so they resolve against whatever
            // binding context the footer inherits.
            BindingContext = new TransferenciaTradicionalViewModel(Navigation, id, idUser);
        }

        /// <summary>
        /// The request is sent from the PIN pop-up, which opens once the payment order is accepted.
        /// </summary>
        private void BtnSolicitar_OnClicked(object sender, EventArgs e)
        {
            popUpPin.IsOpen = true;
        }

        /// <summary>
        /// Wired to the footer's cancel button, which also runs its bound command on the same tap.
        /// </summary>
        private void BtnCancelarPin_OnClicked(object sender, EventArgs e)
        {
            popUpPin.IsOpen = false;
        }

        private sealed partial class PinButtonsTemplate
        {
            internal TransferenciaTradicionalPage root;

            /// <summary>
            /// Runs once for each piece of content the DataTemplate creates, so every call returns
            /// a new grid and buttons.
            /// </summary>
            internal object LoadDataTemplate ()
            {
                var btnCancelarPin = new SfButton();
                var btnAceptarPin = new SfButton();
                var stackLayout = new StackLayout();
                var grid = new Grid();
                NameScope nameScope = new NameScope ();
                // The name scope lets the cancel button be found by name inside this grid.
                NameScope.SetNameScope (grid, nameScope);
                ((INameScope)nameScope).RegisterName ("btnCancelarPin", btnCancelarPin);
                if (btnCancelarPin.StyleId == null) btnCancelarPin.StyleId = "btnCancelarPin"; 
                grid.HorizontalOptions = LayoutOptions.FillAndExpand;
                grid.VerticalOptions = LayoutOptions.FillAndExpand;
                stackLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
                stackLayout.VerticalOptions = LayoutOptions.FillAndExpand;
                stackLayout.Orientation = StackOrientation.Horizontal;
                btnCancelarPin.HorizontalOptions = LayoutOptions.FillAndExpand;
                btnCancelarPin.SetBinding (SfButton.CommandProperty, new Binding ("InformacionIncorrectaCommand"));
                btnCancelarPin.Style = (Style)FindResource ("SfMainButtonStyle");
                btnCancelarPin.FontFamily = (string)FindResource ("FontIcons");
                btnCancelarPin.Text = "CANCELAR";
                // root must be set before this factory runs, or this line throws.
                btnCancelarPin.Clicked += root.BtnCancelarPin_OnClicked;
                stackLayout.Children.Add (btnCancelarPin);
                btnAceptarPin.HorizontalOptions = LayoutOptions.FillAndExpand;
                // The accept button has no click handler, so tapping it only runs the bound
                // command.
                btnAceptarPin.SetBinding (SfButton.CommandProperty, new Binding ("EnviarSolicitudCommand"));
                btnAceptarPin.Style = (Style)FindResource ("SfMainButtonStyle");
                btnAceptarPin.FontFamily = (string)FindResource ("FontIcons");
                btnAceptarPin.Text = "ACEPTAR";
                stackLayout.Children.Add (btnAceptarPin);
                grid.Children.Add (stackLayout);
                return grid;
            }

            private object FindResource (string key)
            {
                // Page resources take precedence over application resources with the same key.
                if (root != null && root.Resources != null && root.Resources.TryGetValue (key, out object value))
                    return value;
                if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue (key, out value))
                    return value is OnPlatform<string> font ? (string)font : value;
                return null;
            }
        }
    }
}
