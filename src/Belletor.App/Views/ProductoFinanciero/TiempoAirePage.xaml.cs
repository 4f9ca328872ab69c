/*
 * Builds a page whose view model receives the page's navigation and two ids, and whose PIN pop-up
 * gets a footer with two buttons built in code. The request button opens the pop-up. The cancel
 * button runs its bound command and also closes the pop-up, while the accept button only runs its
 * bound command.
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
	public partial class TiempoAirePage : ContentPage
	{
		public TiempoAirePage(long id, long idUser)
		{
			InitializeComponent();
			// popUpPin exists only after InitializeComponent, and root must point at this page so
			// the footer can attach the page's cancel handler.
			popUpPin.PopupView.FooterTemplate = new DataTemplate(new PinButtonsTemplate { root = this }.LoadDataTemplate);
			BindingContext = new TiempoAireViewModel(Navigation, id, idUser);
		}

		/// <summary>
		/// The top-up is sent from the PIN pop-up, which opens once the payment order is accepted.
		/// </summary>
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
			/// Must be set before LoadDataTemplate runs, because the Clicked subscription reads it.
			/// </summary>
			internal TiempoAirePage root;

			/// <summary>
			/// Builds a new grid, layout and pair of buttons each time the template is
			/// instantiated.
			/// </summary>
			internal object LoadDataTemplate()
			{
				var btnCancelarPin = new SfButton();
				var btnAceptarPin = new SfButton();
				var stackLayout = new StackLayout();
				var mainGrid = new Grid();

				var nameScope = new NameScope();
				NameScope.SetNameScope(mainGrid, nameScope);
				((INameScope)nameScope).RegisterName("btnCancelarPin", btnCancelarPin);
				// Sets StyleId to the registered name only when it is still unset.
				if (btnCancelarPin.StyleId == null)
				{
					btnCancelarPin.StyleId = "btnCancelarPin";
				}

				mainGrid.HorizontalOptions = LayoutOptions.FillAndExpand;
				mainGrid.VerticalOptions = LayoutOptions.FillAndExpand;

				stackLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
				stackLayout.VerticalOptions = LayoutOptions.FillAndExpand;
				stackLayout.Orientation = StackOrientation.Horizontal;

				btnCancelarPin.HorizontalOptions = LayoutOptions.FillAndExpand;
				btnCancelarPin.SetBinding(SfButton.CommandProperty, "InformacionIncorrectaCommand");
				btnCancelarPin.SetDynamicResource(VisualElement.StyleProperty, "SfMainButtonStyle");
				btnCancelarPin.SetDynamicResource(SfButton.FontFamilyProperty, "FontIcons");
				btnCancelarPin.Text = "CANCELAR";
				// An outer margin of 10 and an inner margin of 5 on each button gives a 10-unit
				// gap between them, matching the edges.
				btnCancelarPin.Margin = new Thickness(10.0, 10.0, 5.0, 10.0);
				btnCancelarPin.Clicked += root.BtnCancelarPin_OnClicked;
				stackLayout.Children.Add(btnCancelarPin);

				btnAceptarPin.HorizontalOptions = LayoutOptions.FillAndExpand;
				btnAceptarPin.SetBinding(SfButton.CommandProperty, "SolicitarTiempoAireCommand");
				btnAceptarPin.SetDynamicResource(VisualElement.StyleProperty, "SfMainButtonStyle");
				btnAceptarPin.SetDynamicResource(SfButton.FontFamilyProperty, "FontIcons");
				btnAceptarPin.Text = "ACEPTAR";
				btnAceptarPin.Margin = new Thickness(5.0, 10.0, 10.0, 10.0);
				// Unlike cancel, accept has no Clicked handler, so the pop-up stays open unless
				// its command closes it.
				stackLayout.Children.Add(btnAceptarPin);

				mainGrid.Children.Add(stackLayout);
				return mainGrid;
			}
		}
	}
}
