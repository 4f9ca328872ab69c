/*
 * A payment page that opens a PIN popup when the request button is clicked and builds that popup's
 * footer buttons in code. The constructor installs the footer template and passes the page's
 * Navigation to its view model. Any failure there is sent to AppCenter Crashes and to
 * RegisterService rather than thrown. The footer's Cancel button runs InformacionIncorrectaCommand
 * and also closes the popup. Its Accept button runs SolicitarPagoServicioCommand and leaves the
 * popup open.
 */
using System;
using Belletor.App.Services;
using Belletor.App.ViewModels;
using Microsoft.AppCenter.Crashes;
using Syncfusion.XForms.Buttons;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Belletor.App.Views.ProductoFinanciero
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagoServicioPage : ContentPage
    {
        #region Constructors

        public PagoServicioPage()
        {
            try
            {
                InitializeComponent();
                // The template gets this page as root so it can reach the page's resources and its
                // cancel handler.
                popUpPin.PopupView.FooterTemplate = new DataTemplate(new PinButtonsTemplate { root = this }.LoadDataTemplate);
                // The binding context must already be a PagoServicioPageViewModel once
                // InitializeComponent has run; otherwise the next line throws and the catch below
                // handles it.
                var viewModel = BindingContext as PagoServicioPageViewModel;
                viewModel.Navigation = Navigation;


            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                RegisterService.CreateRegister(ex.ToString(), "PagoServicioPage - PagoServicioPage", 0);
            }
        }
        #endregion

        private void BtnSolicitar_OnClicked(object sender, EventArgs e)
        {
            popUpPin.IsOpen = true;
        }

        private void BtnCancelarPin_OnClicked(object sender, EventArgs e)
        {
            popUpPin.IsOpen = false;
        }

        private sealed partial class PinButtonsTemplate
        {
            /// <summary>
            /// Resource sources searched first, before the page and the application.
            /// </summary>
            internal object[] parentValues;
            internal PagoServicioPage root;

            internal object LoadDataTemplate()
            {
                var grid = new Grid
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };

                var botones = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal
                };

                var btnCancelarPin = new SfButton
                {
                    StyleId = "btnCancelarPin",
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                // The command is bound by path name, so it resolves against whatever binding
                // context the footer receives.
                btnCancelarPin.SetBinding(SfButton.CommandProperty, "InformacionIncorrectaCommand");
                btnCancelarPin.Style = (Style)FindStaticResource("SfMainButtonStyle");
                btnCancelarPin.FontFamily = (string)FindStaticResource("FontIcons");
                btnCancelarPin.Text = "CANCELAR";
                btnCancelarPin.Margin = new Thickness(10, 10, 5, 10);
                // Cancel both runs its bound command and closes the popup through the page
                // handler.
                btnCancelarPin.Clicked += root.BtnCancelarPin_OnClicked;
                botones.Children.Add(btnCancelarPin);

                var btnAceptar = new SfButton
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                btnAceptar.SetBinding(SfButton.CommandProperty, "SolicitarPagoServicioCommand");
                btnAceptar.Style = (Style)FindStaticResource("SfMainButtonStyle");
                btnAceptar.FontFamily = (string)FindStaticResource("FontIcons");
                btnAceptar.Text = "ACEPTAR";
                btnAceptar.Margin = new Thickness(5, 10, 10, 10);
                botones.Children.Add(btnAceptar);

                grid.Children.Add(botones);
                return grid;
            }

            /// <summary>
            /// Returns the first match for key, searching parentValues in order, then the page,
            /// then the application, or null if none has it.
            /// </summary>
            private object FindStaticResource(string key)
            {
                if (parentValues != null)
                {
                    foreach (var value in parentValues)
                    {
                        if (value is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var resource))
                            return resource;
                    }
                }

                if (root != null && root.Resources != null && root.Resources.TryGetValue(key, out var pageResource))
                    return pageResource;

                if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out var appResource))
                    return appResource is OnPlatform<string> font ? (string)font : appResource;

                return null;
            }
        }
    }
}
