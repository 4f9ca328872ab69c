/*
 * Builds a transfer page whose view model receives the page's navigation and two ids, and opens a
 * PIN pop-up when the request button is clicked. The pop-up footer is built in code with two bound
 * buttons: cancel runs InformacionIncorrectaCommand and closes the pop-up, and accept runs
 * EnviarSolicitudCommand. Styles and fonts are looked up in page resources first, then application
 * resources.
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
	public partial class TransferenciaPage : ContentPage
	{
		public TransferenciaPage(long id, long idUser)
		{
			InitializeComponent();
			// popUpPin exists only after InitializeComponent, so the footer template must be
			// assigned here, after that call.
			popUpPin.PopupView.FooterTemplate = CrearPlantillaBotonesPin();
			BindingContext = new TransferenciaViewModel(Navigation, id, idUser);
		}

		/// <summary>
		/// The request is sent from the PIN pop-up, which opens once the payment order is accepted.
		/// </summary>
		private void BtnSolicitar_OnClicked(object sender, EventArgs e)
		{
			popUpPin.IsOpen = true;
		}

		private void BtnCancelarPin_OnClicked(object sender, EventArgs e)
		{
			popUpPin.IsOpen = false;
		}

		private DataTemplate CrearPlantillaBotonesPin()
		{
			return new DataTemplate(() =>
			{
				var btnCancelarPin = new SfButton
				{
					StyleId = "btnCancelarPin",
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Style = (Style)BuscarRecurso("SfMainButtonStyle"),
					FontFamily = (string)BuscarRecurso("FontIcons"),
					Text = "CANCELAR",
					Margin = new Thickness(10, 10, 5, 10)
				};
				btnCancelarPin.SetBinding(SfButton.CommandProperty, new Binding("InformacionIncorrectaCommand"));
				// Besides its bound command, the cancel button closes the pop-up directly through
				// this handler.
				btnCancelarPin.Clicked += BtnCancelarPin_OnClicked;

				var btnAceptar = new SfButton
				{
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Style = (Style)BuscarRecurso("SfMainButtonStyle"),
					FontFamily = (string)BuscarRecurso("FontIcons"),
					Text = "ACEPTAR",
					Margin = new Thickness(5, 10, 10, 10)
				};
				btnAceptar.SetBinding(SfButton.CommandProperty, new Binding("EnviarSolicitudCommand"));

				var botones = new StackLayout
				{
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.FillAndExpand,
					Orientation = StackOrientation.Horizontal
				};
				botones.Children.Add(btnCancelarPin);
				botones.Children.Add(btnAceptar);

				var contenedor = new Grid
				{
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.FillAndExpand
				};
				var ambito = new NameScope();
				// The name scope on the grid registers the cancel button under its StyleId name,
				// so it can be found by name inside the generated footer.
				NameScope.SetNameScope(contenedor, ambito);
				((INameScope)ambito).RegisterName("btnCancelarPin", btnCancelarPin);
				contenedor.Children.Add(botones);

				return contenedor;
			});
		}

		private object BuscarRecurso(string clave)
		{
			if (Resources != null && Resources.TryGetValue(clave, out var valor))
				return valor;
			if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(clave, out valor))
				return valor is OnPlatform<string> fuente ? (string)fuente : valor;
			// A missing key yields null, so the Style or FontFamily cast at the call site becomes
			// null rather than failing.
			return null;
		}
	}
}
